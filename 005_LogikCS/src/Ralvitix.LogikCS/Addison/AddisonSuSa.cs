/*
 * Reads a trial balance for one client and fiscal year from the addisonbasics and afibu objects
 * into Susa, a dictionary of AddisonSuSaSatz rows keyed by the rounded account number. Each
 * SuSaLesen overload and the two reading constructors end in the three-argument SuSaLesen, which
 * fills in period 14 when none is given and the stored Mandant and Wirtschaftsjahr when those are
 * left out. That method records client and year, fetches the chart id from the local Mandanten
 * table and empties Susa. It then connects, reads client attributes, finds the fiscal year and
 * walks general ledger, debtor and creditor accounts in that order. Rows whose four values for the
 * chosen period are all zero are left out, and a failure inside the account walk empties Susa and
 * rethrows.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using addisonbasics;
using afibu;
using Microsoft.VisualBasic.CompilerServices;
using Ralvitix.ModelsCS.Addison;
using Ralvitix.DataCS.ZALLABEX;
using Ralvitix.LogikCS.DataBaseLogik;

namespace Ralvitix.LogikCS.Addison
{
    /// <summary>
    /// Holds the result of the last SuSaLesen call together with the client attributes read with
    /// it; Susa is emptied at the start of every read, so rows of an earlier client or year never
    /// mix with a new result.
    /// </summary>
    public class AddisonSuSa : Connect
    {
        /// <summary>
        /// Keyed by the account number parsed to double and rounded to int, e.g. KontoNr "1200"
        /// gives 1200.0 and key 1200. General ledger, debtor and creditor accounts share this one
        /// key space, so a number found in two of those lists makes Dictionary.Add throw
        /// ArgumentException, which the catch in SuSaLesen turns into an empty Susa and a rethrow.
        /// </summary>
        public Dictionary<int, AddisonSuSaSatz> Susa {get; set;}
        /// <summary>
        /// Rechtsform and gewinnermittlungsart are filled by SuSaLesen from the Addison client; a
        /// call with MandantenNummer 0 or below skips that step, so both keep whatever value they
        /// had before.
        /// </summary>
        public string Rechtsform {get; set;} = String.Empty;
        public string gewinnermittlungsart {get; set;} = String.Empty;
        /// <summary>
        /// Mandant and Wirtschaftsjahr are set first thing by the three-argument SuSaLesen and read
        /// by the overloads that omit client and year; on a default-constructed object they are 0
        /// and DateTime.MinValue, so SuSaLesen() there skips the Addison read because 0 is not
        /// above 0.
        /// </summary>
        public int Mandant {get; set;}
        public DateTime Wirtschaftsjahr {get; set;}
        public List<string> Prueflogik {get; set;}

        /// <summary>
        /// Defaults to 14, the same period the SuSaLesen overloads use when none is given;
        /// SuSaLesen itself neither reads nor sets it.
        /// </summary>
        public int AktuellePeriode { get; set; } = 14;

        /// <summary>
        /// Copied from the local Mandanten record in SuSaLesen; that lookup runs before the
        /// MandantenNummer &gt; 0 check, so it happens on every read, including reads that end with
        /// an empty Susa.
        /// </summary>
        public long KontenrahmenID { get; set; }

        public long GrünCode { get; set; } = 0;
        public long GrünID { get; set; } = 0xff00;

        /// <summary>
        /// Creates an empty result without any read; assign Mandant and Wirtschaftsjahr before
        /// calling an overload of SuSaLesen that omits them.
        /// </summary>
        public AddisonSuSa()
        {
            Susa = new Dictionary<int, AddisonSuSaSatz>();
        }
        /// <summary>
        /// Reads at once, so any exception from SuSaLesen escapes the constructor and no object is
        /// handed back.
        /// </summary>
        public AddisonSuSa(int MandantenNummer, DateTime WJ, int Periode)
        {
            Susa = new Dictionary<int, AddisonSuSaSatz>();
            this.SuSaLesen(MandantenNummer, WJ, Periode);
        }
        /// <summary>
        /// Same as the three-argument constructor with period 14.
        /// </summary>
        public AddisonSuSa(int MandantenNummer, DateTime WJ)
        {
            Susa = new Dictionary<int, AddisonSuSaSatz>();
            this.SuSaLesen(MandantenNummer, WJ, 14);
        }
        /// <summary>
        /// Rereads the stored client and year for period 14; those values come from the last read
        /// or from direct assignment.
        /// </summary>
        public void SuSaLesen()
        {
            this.SuSaLesen(Mandant, Wirtschaftsjahr, 14);
        }
        /// <summary>
        /// Rereads the stored client and year for another period; Susa is rebuilt from scratch, so
        /// rows that fail the zero filter for the new period drop out.
        /// </summary>
        public void SuSaLesen(int Periode)
        {
            this.SuSaLesen(Mandant, Wirtschaftsjahr, Periode);
        }
        /// <summary>
        /// Reads the given client and year for period 14 and stores both for later parameterless
        /// calls.
        /// </summary>
        public void SuSaLesen(int MandantenNummer, DateTime WJ)
        {
            this.SuSaLesen(MandantenNummer, WJ, 14);
        }
        /// <summary>
        /// Periode chooses which afibu period values go into AB, SOLL, HABEN and SALDO and which
        /// rows pass the zero filter; it is passed to the afibu getters as it is. SOLL_BIS01 to
        /// SOLL_BIS14 and HABEN_BIS01 to HABEN_BIS14 are read for periods 1 to 14 whatever Periode
        /// is.
        /// </summary>
        public void SuSaLesen(int MandantenNummer, DateTime WJ, int Periode)
        {
            // Stored before any lookup, so even a call that throws leaves Mandant and
            // Wirtschaftsjahr pointing at the requested client and year.
            Wirtschaftsjahr = WJ;
            Mandant = MandantenNummer;

            // Lookup in the local database, separate from the Addison connection, with 0 as second
            // argument; only KontenrahmenId is taken from the record.
            Ralvitix.DataCS.ZALLABEX.Mandanten mandant = new Ralvitix.LogikCS.DataBaseLogik.Mandanten().GetMandant(Mandant, 0);
            this.KontenrahmenID = mandant.KontenrahmenId;
            mandant = null;

            // Clearing here, after the database lookup but before the number check, means a
            // non-positive MandantenNummer or a client without fibu project ends with an empty
            // Susa rather than the previous result; if the lookup above throws, the old rows stay.
            Susa.Clear();
            if (MandantenNummer > 0)
            {
                // Connect is called on every read before the client is fetched.
                this.addisonConnection.Connect();
                // The as cast yields null when addisonConnection does not implement IAddBOManager,
                // and the call then throws NullReferenceException. This call and the attribute
                // reads below sit outside the try, so their exceptions propagate without the
                // Debugger.Break path, with Susa already empty.
                addisonbasics.AddMandant mand = (this.addisonConnection as addisonbasics.IAddBOManager).get_GetMandant(MandantenNummer);
                Rechtsform = mand.get_MemberByName("Rechtsform");
                gewinnermittlungsart = mand.get_FreiesFeld("Gewinnermittlung");
                // fibuAdd serves only as a presence test; the account data comes from the separate
                // AddFibuProjectImp created below.
                addisonbasics.AddProject fibuAdd = mand.GetFibuProject;
                // Without a fibu project the method returns with Susa empty and no error.
                if (fibuAdd != null)
                {
                    try
                    {
                        // A new AddFibuProjectImp is created per read and bound to the client
                        // number before any fiscal-year search, since the search runs against the
                        // attached client.
                        afibu.AddFibuProjectImp fibu = (new afibu.AddFibuProjectImpClass() as afibu.AddFibuProjectImp);
                        fibu.AttachMandantenNr(MandantenNummer);
                        // Month and year of WJ come from the current thread culture's calendar, so
                        // a WJ in month 7 passes 7 and its year; under a culture whose calendar is
                        // not Gregorian both numbers differ. Anything raised here or while walking
                        // the lists is handled by the catch below.
                        afibu.RwFibuWJ fWJ = fibu.get_SearchFibuWJ(System.Threading.Thread.CurrentThread.CurrentCulture.Calendar.GetMonth(WJ), System.Threading.Thread.CurrentThread.CurrentCulture.Calendar.GetYear(WJ));
                        //Sachkonten
                        afibu.RwSachkonten listKonten = fWJ.m_Sachkonten;
                        // One cursor variable serves all three loops; each list hands out rows
                        // through GetFirst and then GetNext until it returns null.
                        afibu.RwFibuKonto lKonto;
                        for (lKonto = listKonten.GetFirst; lKonto != null; lKonto = listKonten.GetNext)
                        {
                            // Writes every account number to the console, including accounts the
                            // zero filter below drops.
                            Console.WriteLine(lKonto.m_KontoNr);
                            AddisonSuSaSatz Konto = new AddisonSuSaSatz()
                            {
                                KONTO = new Feldeigenschaften() { Wert = Conversions.ToDouble(lKonto.m_KontoNr), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe1) },
                                KURZBEZ = lKonto.m_Kurzbezeichnung.Replace("\"", string.Empty).Replace(";", "_"),
                                AB = new Feldeigenschaften() { Wert = lKonto.get_m_AB(Periode), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe1) },
                                SOLL = new Feldeigenschaften() { Wert = lKonto.get_m_SaldoSoll(Periode), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                HABEN = new Feldeigenschaften() { Wert = lKonto.get_m_SaldoHaben(Periode), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                SALDO = new Feldeigenschaften() { Wert = lKonto.get_m_Saldo(Periode), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe4) },
                                KONTENART = lKonto.m_Kontenart,
                                SOLL_BIS01 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(1), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS02 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(2), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS03 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(3), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS04 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(4), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS05 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(5), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS06 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(6), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS07 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(7), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS08 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(8), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS09 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(9), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS10 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(10), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS11 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(11), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS12 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(12), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS13 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(13), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS14 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(14), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                HABEN_BIS01 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(1), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS02 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(2), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS03 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(3), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS04 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(4), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS05 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(5), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS06 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(6), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS07 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(7), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS08 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(8), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS09 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(9), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS10 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(10), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS11 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(11), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS12 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(12), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS13 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(13), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS14 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(14), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                            };
                            // Kept only if at least one of the four period values is non-zero;
                            // with Periode 3, an account whose AB, SOLL, HABEN and SALDO are all 0
                            // is dropped even when SOLL_BIS05 holds a posting. The test is exact,
                            // so a remainder like 1e-12 counts as non-zero.
                            if (Konto.AB.Wert != 0 || Konto.SOLL.Wert != 0 || Konto.HABEN.Wert != 0 || Konto.SALDO.Wert != 0)
                            {
                                // Math.Round before the int cast turns a parsed 1200.0 into 1200;
                                // Add is used rather than the indexer, so a repeated number throws
                                // instead of overwriting the earlier row.
                                Susa.Add((int)Math.Round(Konto.KONTO.Wert), Konto);
                            }
                        }
                        //Debitoren
                        afibu.RwDebitorkonten listDeb = fWJ.m_Debitorkonten;
                        // Debtors are built with the same fields, colours, rounding and zero
                        // filter as general ledger accounts, and go into the same dictionary.
                        for (lKonto = listDeb.GetFirst; lKonto != null; lKonto = listDeb.GetNext)
                        {
                            // Prints each debtor number, filtered or not, as the general ledger
                            // loop does.
                            Console.WriteLine(lKonto.m_KontoNr);
                            AddisonSuSaSatz Debitor = new AddisonSuSaSatz()
                            {
                                KONTO = new Feldeigenschaften() { Wert = Conversions.ToDouble(lKonto.m_KontoNr), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe1) },
                                KURZBEZ = lKonto.m_Kurzbezeichnung.Replace("\"", string.Empty).Replace(";", "_"),
                                AB = new Feldeigenschaften() { Wert = lKonto.get_m_AB(Periode), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe1) },
                                SOLL = new Feldeigenschaften() { Wert = lKonto.get_m_SaldoSoll(Periode), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                HABEN = new Feldeigenschaften() { Wert = lKonto.get_m_SaldoHaben(Periode), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                SALDO = new Feldeigenschaften() { Wert = lKonto.get_m_Saldo(Periode), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe4) },
                                KONTENART = lKonto.m_Kontenart,

                                SOLL_BIS01 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(1), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS02 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(2), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS03 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(3), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS04 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(4), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS05 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(5), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS06 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(6), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS07 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(7), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS08 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(8), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS09 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(9), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS10 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(10), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS11 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(11), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS12 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(12), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS13 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(13), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS14 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(14), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                HABEN_BIS01 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(1), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS02 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(2), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS03 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(3), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS04 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(4), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS05 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(5), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS06 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(6), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS07 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(7), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS08 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(8), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS09 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(9), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS10 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(10), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS11 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(11), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS12 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(12), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS13 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(13), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS14 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(14), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                            };
                            // Same zero test as for general ledger accounts, on the debtor's
                            // values for Periode.
                            if (Debitor.AB.Wert != 0 || Debitor.SOLL.Wert != 0 || Debitor.HABEN.Wert != 0 || Debitor.SALDO.Wert != 0)
                            {
                                // A debtor number that equals an already stored general ledger
                                // number throws here, ending the whole read through the catch.
                                Susa.Add((int)Math.Round(Debitor.KONTO.Wert), Debitor);
                            }
                        }
                        //kreditor
                        afibu.RwKreditorkonten listKred = fWJ.m_Kreditorkonten;
                        // Creditors come last; when a duplicate key throws, the clashing earlier
                        // row is already in Susa and is discarded together with all others.
                        for (lKonto = listKred.GetFirst; lKonto != null; lKonto = listKred.GetNext)
                        {
                            Console.WriteLine(lKonto.m_KontoNr);
                            AddisonSuSaSatz Kreditor = new AddisonSuSaSatz()
                            {
                                KONTO = new Feldeigenschaften() { Wert = Conversions.ToDouble(lKonto.m_KontoNr), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe1) },
                                KURZBEZ = lKonto.m_Kurzbezeichnung.Replace("\"", string.Empty).Replace(";", "_"),
                                AB = new Feldeigenschaften() { Wert = lKonto.get_m_AB(Periode), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe1) },
                                SOLL = new Feldeigenschaften() { Wert = lKonto.get_m_SaldoSoll(Periode), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                HABEN = new Feldeigenschaften() { Wert = lKonto.get_m_SaldoHaben(Periode), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                SALDO = new Feldeigenschaften() { Wert = lKonto.get_m_Saldo(Periode), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe4) },
                                KONTENART = lKonto.m_Kontenart,

                                SOLL_BIS01 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(1), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS02 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(2), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS03 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(3), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS04 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(4), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS05 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(5), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS06 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(6), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS07 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(7), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS08 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(8), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS09 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(9), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS10 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(10), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS11 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(11), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS12 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(12), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS13 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(13), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                SOLL_BIS14 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoSoll(14), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe2) },
                                HABEN_BIS01 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(1), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS02 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(2), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS03 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(3), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS04 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(4), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS05 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(5), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS06 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(6), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS07 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(7), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS08 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(8), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS09 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(9), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS10 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(10), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS11 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(11), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS12 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(12), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS13 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(13), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                                HABEN_BIS14 = new Feldeigenschaften() { Wert = Math.Round(lKonto.get_m_SaldoHaben(14), 2), Farbe = Conversions.ToInteger(AddisonSuSaSatz.Farbe3) },
                            };
                            // Same zero test, applied to the creditor's values for Periode.
                            if (Kreditor.AB.Wert != 0 || Kreditor.SOLL.Wert != 0 || Kreditor.HABEN.Wert != 0 || Kreditor.SALDO.Wert != 0)
                            {
                                // Creditor numbers share the key space with both earlier lists, so
                                // a clash with either throws.
                                Susa.Add((int)Math.Round(Kreditor.KONTO.Wert), Kreditor);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Discards the rows added before the failure, so a caller catching the
                        // exception finds Susa empty; Rechtsform, gewinnermittlungsart,
                        // KontenrahmenID, Mandant and Wirtschaftsjahr keep the values set earlier
                        // in this call.
                        Susa.Clear();
                        // Halts only when a debugger is attached; otherwise the exception goes
                        // straight on.
                        if (Debugger.IsAttached) Debugger.Break();
                        // A bare throw keeps the original exception and its stack trace.
                        throw;
                    }
                }
            }
        }
        /// <summary>
        /// Columns in a fixed order: seven account columns, then for each period 01 to 14 six
        /// members in the order SOLL, HABEN, Saldo, SOLL_Bis, HABEN_Bis, Saldo_Bis. Values follow
        /// position, so period n starts at 7 + 6·(n − 1): SOLL03 is 19 and Saldo_Bis14 is 90.
        /// Inserting or moving a member shifts every later value.
        /// </summary>
        public enum Spalte
        {
            KONTO,
            KURZBEZ,
            KONTENART,
            AB,
            SOLL,
            HABEN,
            SALDO,
            /// <summary>
            /// First per-period group; SOLL01 has value 7, right after SALDO at 6.
            /// </summary>
            SOLL01,
            HABEN01,
            Saldo01,
            SOLL_Bis01,
            HABEN_Bis01,
            Saldo_Bis01,
            SOLL02,
            HABEN02,
            Saldo02,
            SOLL_Bis02,
            HABEN_Bis02,
            Saldo_Bis02,
            SOLL03,
            HABEN03,
            Saldo03,
            SOLL_Bis03,
            HABEN_Bis03,
            Saldo_Bis03,
            SOLL04,
            HABEN04,
            Saldo04,
            SOLL_Bis04,
            HABEN_Bis04,
            Saldo_Bis04,
            SOLL05,
            HABEN05,
            Saldo05,
            SOLL_Bis05,
            HABEN_Bis05,
            Saldo_Bis05,
            SOLL06,
            HABEN06,
            Saldo06,
            SOLL_Bis06,
            HABEN_Bis06,
            Saldo_Bis06,
            SOLL07,
            HABEN07,
            Saldo07,
            SOLL_Bis07,
            HABEN_Bis07,
            Saldo_Bis07,
            SOLL08,
            HABEN08,
            Saldo08,
            SOLL_Bis08,
            HABEN_Bis08,
            Saldo_Bis08,
            SOLL09,
            HABEN09,
            Saldo09,
            SOLL_Bis09,
            HABEN_Bis09,
            Saldo_Bis09,
            SOLL10,
            HABEN10,
            Saldo10,
            SOLL_Bis10,
            HABEN_Bis10,
            Saldo_Bis10,
            SOLL11,
            HABEN11,
            Saldo11,
            SOLL_Bis11,
            HABEN_Bis11,
            Saldo_Bis11,
            SOLL12,
            HABEN12,
            Saldo12,
            SOLL_Bis12,
            HABEN_Bis12,
            Saldo_Bis12,
            SOLL13,
            HABEN13,
            Saldo13,
            SOLL_Bis13,
            HABEN_Bis13,
            Saldo_Bis13,
            /// <summary>
            /// Last group, starting at 7 + 6·13 = 85.
            /// </summary>
            SOLL14,
            HABEN14,
            Saldo14,
            SOLL_Bis14,
            HABEN_Bis14,
            /// <summary>
            /// Highest member, value 90.
            /// </summary>
            Saldo_Bis14,
        }
        /// <summary>
        /// Four kinds named AB, Saldo, Soll and Haben, valued 0 to 3 by position; the order here
        /// differs from the AB, SOLL, HABEN, SALDO order in Spalte, so values of the two enums do
        /// not line up.
        /// </summary>
        public enum Spaltenart
        {
            AB,
            Saldo,
            Soll,
            Haben
        }
        public string Pruefung(int Konto, List<AddisonSuSaSatz> Susa, AddisonSuSa.Spaltenart Spaltenart, AddisonSuSa.Spalte Spalte)
        {
            return null;
        }
    }
}
