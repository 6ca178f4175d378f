/*
 * Reads and changes accounting data of Addison clients through the afibu and addisonbasics API:
 * account lists, balances, account sheets, checked flags, account names, a CSV account import, the
 * chart-of-accounts id and the next free account number. Most methods follow one path: log in with
 * ConnectEx or look the client up through Mandanten, attach an AddFibuProjectImp to the client
 * number, and pick a fiscal year, either the last one or the one that contains a given month and
 * year. They then choose the debtor, creditor or general-ledger collection of that year and search
 * or walk it. Where the caller passes no account type, GetKontoArt derives it from fixed number
 * ranges. Only GetMandantenKonten and SetKreditorKontenZuMandant close the connection at the end;
 * the other methods leave it as they found it or left it.
 */
using afibu;
using addisonbasics;
using Ralvitix.LogikCS.DataBaseLogik;
using Ralvitix.LogikCS.Exceptions;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.Addison;
using Ralvitix.ModelsCS.Enumerations;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Enumerations = Ralvitix.ModelsCS.Enumerations;

namespace Ralvitix.LogikCS.Addison
{
    /// <summary>
    /// Works on the accounts of one client per call through the inherited addisonConnection and
    /// credentials. Account types follow number ranges: 1 to 9999 is a general-ledger account,
    /// 10000 to 69999 a debtor and 70000 to 99999 a creditor. No fibu project or fiscal year is
    /// kept between calls; each method builds its own.
    /// </summary>
    public class Konten : Addison.Connect
    {
        public Konten()
        {
        }

        /// <summary>
        /// Hands the user and password to the base Connect class; the methods below log in with
        /// addisonUser and addisonPasswort before their lookups.
        /// </summary>
        public Konten(string user, string passwort) : base(user, passwort)
        {
        }

        public decimal GetKontostand(int mandantenNummer, int kontoNummer, DateTime wirtschaftsJahr)
        {
            // The account type comes from the number alone, so 10500 walks only the debtor
            // collection and 500 only the general-ledger collection, always in the fiscal year
            // chosen by wirtschaftsJahr.
            List<RwFibuKonto> konten = GetMandantenKonten(mandantenNummer, GetKontoArt(kontoNummer), wirtschaftsJahr);
            // Matches by the string form of both numbers. SingleOrDefault yields null when nothing
            // matches and throws if two accounts share the number.
            RwFibuKonto? konto = konten.SingleOrDefault(x => x.m_KontoNr.ToString() == kontoNummer.ToString());
            if (konto == null) return 0M;

            // The balance is read with the fixed argument 14, the same call that GetSachKontoStand
            // uses.
            return konto.get_m_Saldo(14);
        }


        /// <summary>
        /// Works like GetKontostand, but takes the number as text and always searches
        /// general-ledger accounts. With the default date it reads the last fiscal year.
        /// </summary>
        public decimal GetSachKontoStand(int mandantenNummer, string kontoNummer, DateTime wirtschaftsJahr = default(DateTime))
        {
            List<RwFibuKonto> konten = new List<RwFibuKonto>();
            konten.AddRange(GetMandantenKonten(mandantenNummer, Enumerations.KontoArten.Sachkonto, wirtschaftsJahr));
            // A null kontoNummer is compared as an empty string, so it only matches an account
            // whose number text is empty.
            RwFibuKonto? konto = konten.SingleOrDefault(x => (x.m_KontoNr.ToString() ?? "") == (kontoNummer ?? ""));
            if (konto == null) return 0M;

            return konto.get_m_Saldo(14);
        }

        /// <summary>
        /// Collects every account of one type in one fiscal year, sorted by account number. The
        /// list is empty when the client is not found. The switches handle only Debitoren,
        /// Kreditoren and Sachkonto.
        /// </summary>
        public List<RwFibuKonto> GetMandantenKonten(int mandantenNummer, Enumerations.KontoArten kontoArt, DateTime wirtschaftsJahr = default(DateTime))
        {

            // Logs in on every call and closes the connection before returning, so callers need no
            // open connection of their own.
            addisonConnection.ConnectEx(addisonUser, addisonPasswort);
            AddMandant? mandant = addisonConnection.get_GetMandant(mandantenNummer);
            List<RwFibuKonto> listSaetze = new List<RwFibuKonto>();
            if ((mandant != null))
            {
                AddFibuProjectImp? fibuProject = new AddFibuProjectImpClass();
                fibuProject.AttachMandantenNr(mandant.m_MandantenNr);
                // The default date selects the client's last fiscal year. Any other date selects
                // the year containing that month, so a date in March of year Y calls
                // get_SearchFibuWJ(3, Y).
                RwFibuWJ? fibuJahr = wirtschaftsJahr == default(DateTime) ? fibuProject.GetLastWJ : fibuProject.get_SearchFibuWJ(wirtschaftsJahr.Month, wirtschaftsJahr.Year);


                // This placeholder object is replaced by the first account of the chosen
                // collection in the switch below.
                RwFibuKonto? fibuKonto = new RwFibuKontoClass();
                switch (kontoArt)
                {
                    case Enumerations.KontoArten.Debitoren:
                        {
                            fibuKonto = fibuJahr.m_Debitorkonten.GetFirst;
                            break;
                        }

                    case Enumerations.KontoArten.Kreditoren:
                        {
                            fibuKonto = fibuJahr.m_Kreditorkonten.GetFirst;
                            break;
                        }

                    case Enumerations.KontoArten.Sachkonto:
                        {
                            fibuKonto = fibuJahr.m_Sachkonten.GetFirst;
                            break;
                        }
                }

                // Walks the collection's cursor: GetFirst, then GetNext until it returns null. The
                // switch is repeated because each collection keeps its own cursor.
                while (fibuKonto != null)
                {
                    listSaetze.Add(fibuKonto);

                    switch (kontoArt)
                    {
                        case Enumerations.KontoArten.Debitoren:
                            {
                                fibuKonto = fibuJahr.m_Debitorkonten.GetNext;
                                break;
                            }

                        case Enumerations.KontoArten.Kreditoren:
                            {
                                fibuKonto = fibuJahr.m_Kreditorkonten.GetNext;
                                break;
                            }

                        case Enumerations.KontoArten.Sachkonto:
                            {
                                fibuKonto = fibuJahr.m_Sachkonten.GetNext;
                                break;
                            }
                    }
                }
            }

            // Sorts numerically instead of by text. Text order would put "10000" before "9".
            // GetNaechsteFreieKontonummer depends on this ascending order.
            listSaetze = listSaetze.OrderBy(x => Conversions.ToLong(x.m_KontoNr)).ToList();



            // Also reached when the client is not found, so the login from the start is always
            // closed.
            addisonConnection.Close();
            return listSaetze;
        }

        public List<KontenblattZeile> GetKontoBlatt(long mandantId, long kontoNummer, DateTime datumStart, DateTime datumEnde)
        {
            // Derives the type from the number. Numbers outside the three ranges become Unbekannt,
            // which the overload below treats like a general-ledger account.
            return GetKontoBlatt(mandantId, kontoNummer, GetKontoArt(kontoNummer), datumStart, datumEnde);
        }

        /// <summary>
        /// Builds the account sheet rows of one account, from datumStart up to and including
        /// DatumEnde. An unknown client throws. A missing fiscal year or account yields an empty
        /// list. Lookup and conversion failures are rethrown as AddisonException.
        /// </summary>
        public List<KontenblattZeile> GetKontoBlatt(long mandantId, long kontoNummer, Enumerations.KontoArten kontoArt, DateTime datumStart, DateTime DatumEnde)
        {
            // The client comes from the Mandanten helper, not from addisonConnection, and this
            // method calls no ConnectEx.
            AddMandant? mandant = new Mandanten().GetMandant((int)mandantId);
            if ((mandant == null))
            {
                throw new AddisonException(string.Format("Zur Id {0} wurde kein Mandant gefunden.", mandantId));
            }

            List<KontenblattZeile> buchungenFinal = new List<KontenblattZeile>();
            {
                AddProject? fibu = mandant.GetFibuProject;
                if ((fibu != null))
                {
                    AddFibuProjectImp? project = new AddFibuProjectImpClass();
                    project.AttachMandantenNr(Conversions.ToInteger(mandant.m_MandantenNr));
                    // Only datumStart picks the fiscal year. DatumEnde just filters rows inside
                    // the sheet loaded below.
                    RwFibuWJ? fibuJahr = project.get_SearchFibuWJ(datumStart.Month, datumStart.Year);
                    if ((fibuJahr == null))
                    {
                        log(string.Format("Wirtschaftsjahr für Mandant {0}, {1} {2} nicht vorhanden.", mandantId, datumStart.Month, datumStart.Year), Enumerations.FehlerArten.Hinweis);
                        // A missing year is logged as a hint and produces an empty list, not an
                        // exception.
                        return buchungenFinal;
                    }

                    RwFibuKonto? fibuKonto = null;
                    try
                    {
                        {
                            // Unbekannt shares the general-ledger branch. The new collection
                            // objects in each branch are replaced at once by the fiscal year's own
                            // collections.
                            switch (kontoArt)
                            {
                                case Enumerations.KontoArten.Debitoren:
                                    {
                                        RwDebitorkonten? dKonten = new RwDebitorkontenClass();
                                        dKonten = fibuJahr.m_Debitorkonten;
                                        fibuKonto = dKonten.get_SearchFibuKonto(kontoNummer.ToString());
                                        break;
                                    }

                                case Enumerations.KontoArten.Kreditoren:
                                    {
                                        RwKreditorkonten? KKonten = new RwKreditorkontenClass();
                                        KKonten = fibuJahr.m_Kreditorkonten;
                                        fibuKonto = KKonten.get_SearchFibuKonto(kontoNummer.ToString());
                                        break;
                                    }

                                case Enumerations.KontoArten.Unbekannt:
                                case Enumerations.KontoArten.Sachkonto:
                                    {
                                        RwSachkonten? SKonten = new RwSachkontenClass();
                                        SKonten = fibuJahr.m_Sachkonten;
                                        fibuKonto = SKonten.get_SearchFibuKonto(kontoNummer.ToString());
                                        break;
                                    }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Message and inner message are joined to the prefix without a separator.
                        throw new AddisonException("Fehler beim Auswählen der Konten" + ex.Message + ex.InnerException?.Message);
                    }

                    if ((fibuKonto != null))
                    {
                        RwKontenblatt? kontenBlatt = new RwKontenblattClass();
                        // Loading starts at datumStart, so earlier bookings never appear. The
                        // upper bound DatumEnde is applied row by row in the loop. The arguments 1
                        // and 15 are passed unchanged.
                        kontenBlatt.LoadBuchungen((int)mandantId, Conversions.ToString(fibuKonto.m_KontoNr), datumStart, 1, 15);
                        kontenBlatt.ExpandVerdichtung = 1;
                        int ctr = 0;
                        try
                        {
                            // get_Seek moves the sheet to position ctr and returns 0 while that
                            // position exists. Any other value ends the loop.
                            while (kontenBlatt.get_Seek(ctr) == 0)
                            {
                                // The booking date is cleaned of line breaks and parsed with
                                // DateTime.Parse under the current culture. Later rows are skipped
                                // but the loop keeps going, and a date that fails to parse ends in
                                // the catch below.
                                if ((DatumEnde >= DateTime.Parse(kontenBlatt.m_BuchungsDatum.ToString().Trim().Replace("\r\n", string.Empty))))
                                {
                                    {
                                        string buchungId = kontenBlatt.GetBuchung.m_BuchungsId;
                                        var neueBuchungsZeile = new KontenblattZeile();
                                        // Each text field is trimmed and freed of CRLF pairs
                                        // before it is stored, so the rows hold single-line
                                        // strings.
                                        neueBuchungsZeile.Angelegt_Datum = kontenBlatt.m_Erfassungsdatum.ToString().Trim().Replace("\r\n", string.Empty) ?? "";
                                        neueBuchungsZeile.Angelegt_User = kontenBlatt.m_ErfasstVon ?? "";
                                        // Here only carriage returns are removed, not CRLF pairs.
                                        neueBuchungsZeile.Belegdatum = kontenBlatt.m_BelegDatum.ToString().Trim().Replace("\r", string.Empty) ?? "";
                                        neueBuchungsZeile.Belegnummer_1 = kontenBlatt.m_BelegNr.Trim().Replace("\r\n", string.Empty).Trim() ?? "";
                                        neueBuchungsZeile.Belegnummer_2 = kontenBlatt.m_BelegNr2.Trim().Replace("\r\n", string.Empty).Trim() ?? "";
                                        decimal betrag = neueBuchungsZeile.Betrag;
                                        // decimal.TryParse sets betrag to 0 when the text does not
                                        // parse, so the value read from the new row on the line
                                        // above is always overwritten.
                                        decimal.TryParse(kontenBlatt.m_Betrag.ToString(), out betrag);
                                        neueBuchungsZeile.Betrag = betrag;
                                        neueBuchungsZeile.Buchungsdatum = kontenBlatt.m_BuchungsDatum.ToString().Trim().Replace("\r\n", string.Empty) ?? "";
                                        neueBuchungsZeile.Buchungskreis = kontenBlatt.m_Buchungskreis.ToString().Trim() ?? "";
                                        neueBuchungsZeile.Buchungsschluessel = kontenBlatt.m_Buchungsschluessel ?? "";
                                        neueBuchungsZeile.Buchungstext = kontenBlatt.m_Buchungstext.Trim().Replace("\r\n", string.Empty) ?? "";
                                        neueBuchungsZeile.Documentenlink = kontenBlatt.GetBuchung.m_BelegLink;
                                        neueBuchungsZeile.Gegenkonto = kontenBlatt.m_Gegenkonto.ToString() ?? "";
                                        neueBuchungsZeile.Geprueft = kontenBlatt.m_IsAbgestimmt.ToString().Trim().Replace("\r\n", string.Empty) ?? "";
                                        neueBuchungsZeile.Journalseite = kontenBlatt.m_JournalSeite.ToString().Replace("\r\n", string.Empty) ?? "";
                                        neueBuchungsZeile.Kontonummer = kontenBlatt.m_Konto.ToString().Replace("\r\n", string.Empty) ?? "";
                                        neueBuchungsZeile.Kost_1 = kontenBlatt.m_Kost1.ToString().Replace("\r\n", string.Empty) ?? "";
                                        neueBuchungsZeile.Kost_2 = kontenBlatt.m_Kost2.ToString().Replace("\r\n", string.Empty) ?? "";
                                        neueBuchungsZeile.Mandantennummer = mandantId.ToString();
                                        neueBuchungsZeile.Menge = kontenBlatt.m_Menge.ToString().Replace("\r\n", string.Empty) ?? "";
                                        neueBuchungsZeile.Steuerschluessel = kontenBlatt.m_Steuerschluessel.Trim() ?? "";
                                        neueBuchungsZeile.Waehrungsschluessel = kontenBlatt.m_WaehrungID.ToString().Replace("\r\n", string.Empty) ?? "";
                                        neueBuchungsZeile.Waehrungskuerzel = kontenBlatt.m_WaehrungKuerzel.Trim();
                                        // POS is the sheet position, not the index in the result,
                                        // and it also counts skipped rows. If positions 0 and 2
                                        // pass the date filter, they keep POS 0 and 2.
                                        neueBuchungsZeile.POS = ctr;
                                        neueBuchungsZeile.BuchungsId = buchungId;
                                        buchungenFinal.Add(neueBuchungsZeile);
                                    }
                                }

                                ctr++;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Wraps any failure while reading or converting rows, including date
                            // parse errors.
                            throw new AddisonException("Fehler beim Konvertieren: " + ex.Message + ex.InnerException?.Message);
                        }
                    }
                    else
                    {
                        // An account that is not found in the chosen year yields an empty list.
                        return buchungenFinal;
                    }
                }
            }

            return buchungenFinal;
        }

        /// <summary>
        /// Sets the checked flag of the bookings whose ids are listed in positionsNummern, on one
        /// account of the fiscal year containing wirtschaftsJahr. Returns true once the account is
        /// found, even if no id matched, and false when there is no fibu project or no such
        /// account.
        /// </summary>
        public bool SetGeprueftStatus(long mandantId, DateTime wirtschaftsJahr, long kontoNummer, string[] positionsNummern, Enumerations.KontoArten kontoArt, bool geprueftStatus)
        {
            AddMandant? mandant = new Mandanten().GetMandant((int)mandantId);
            AddProject? fibu = mandant.GetFibuProject;
            if ((fibu != null))
            {
                AddFibuProjectImp? project = new AddFibuProjectImpClass();
                project.AttachMandantenNr(Conversions.ToInteger(mandant.m_MandantenNr));
                // The fiscal year is chosen from the month and year of wirtschaftsJahr. The sheet
                // below is loaded from that year's m_Beginn, so all its bookings are scanned.
                RwFibuWJ? fibuJahr = project.get_SearchFibuWJ(wirtschaftsJahr.Month, wirtschaftsJahr.Year);
                RwFibuKonto? fibuKonto = null;
                switch (kontoArt)
                {
                    case Enumerations.KontoArten.Debitoren:
                        {
                            RwDebitorkonten? dKonten = new RwDebitorkontenClass();
                            dKonten = fibuJahr.m_Debitorkonten;
                            fibuKonto = dKonten.get_SearchFibuKonto(kontoNummer.ToString());
                            break;
                        }

                    case Enumerations.KontoArten.Kreditoren:
                        {
                            RwKreditorkonten? KKonten = new RwKreditorkontenClass();
                            KKonten = fibuJahr.m_Kreditorkonten;
                            fibuKonto = KKonten.get_SearchFibuKonto(kontoNummer.ToString());
                            break;
                        }

                    case Enumerations.KontoArten.Unbekannt:
                    case Enumerations.KontoArten.Sachkonto:
                        {
                            RwSachkonten? SKonten = new RwSachkontenClass();
                            SKonten = fibuJahr.m_Sachkonten;
                            fibuKonto = SKonten.get_SearchFibuKonto(kontoNummer.ToString());
                            break;
                        }
                }

                if ((fibuKonto != null))
                {
                    RwKontenblatt? kontenBlatt = new RwKontenblattClass();
                    kontenBlatt.LoadBuchungen((int)mandantId, Conversions.ToString(fibuKonto.m_KontoNr), fibuJahr.m_Beginn, 1, 15);
                    kontenBlatt.ExpandVerdichtung = 1;

                    int ctr = 0;
                    try
                    {
                        while (kontenBlatt.get_Seek(ctr) == 0)
                        {
                            // Ids must match exactly as strings. Bookings whose id is not listed
                            // are left unchanged.
                            if (positionsNummern.Contains(kontenBlatt.GetBuchung.m_BuchungsId.ToString()))
                            {
                                // Under Visual Basic conversion rules true becomes -1 and false
                                // becomes 0; that is the value written to m_IsAbgestimmt.
                                kontenBlatt.m_IsAbgestimmt = Conversions.ToInteger(geprueftStatus);
                            }

                            ctr++;
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new AddisonException("Fehler beim Ausziffern: " + ex.Message + ex.InnerException?.Message);
                    }

                    // Reaching this point means the scan ran without an exception, whatever the
                    // number of matches.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Works like the array overload, but each booking id carries its own status. With {"A":
        /// true, "B": false}, booking A gets -1 and booking B gets 0, and bookings not in the
        /// dictionary stay as they are.
        /// </summary>
        public bool SetGeprueftStatus(long mandantId, DateTime wirtschaftsJahr, long kontoNummer, Dictionary<string, bool> positionsNummern, Enumerations.KontoArten kontoArt)
        {
            AddMandant? mandant = new Mandanten().GetMandant((int)mandantId);
            AddProject? fibu = mandant.GetFibuProject;
            if ((fibu != null))
            {
                AddFibuProjectImp? project = new AddFibuProjectImpClass();
                project.AttachMandantenNr(Conversions.ToInteger(mandant.m_MandantenNr));
                RwFibuWJ? fibuJahr = project.get_SearchFibuWJ(wirtschaftsJahr.Month, wirtschaftsJahr.Year);
                RwFibuKonto? fibuKonto = null;
                switch (kontoArt)
                {
                    case Enumerations.KontoArten.Debitoren:
                        {
                            RwDebitorkonten? dKonten = new RwDebitorkontenClass();
                            dKonten = fibuJahr.m_Debitorkonten;
                            fibuKonto = dKonten.get_SearchFibuKonto(kontoNummer.ToString());
                            break;
                        }

                    case Enumerations.KontoArten.Kreditoren:
                        {
                            RwKreditorkonten? KKonten = new RwKreditorkontenClass();
                            KKonten = fibuJahr.m_Kreditorkonten;
                            fibuKonto = KKonten.get_SearchFibuKonto(kontoNummer.ToString());
                            break;
                        }

                    case Enumerations.KontoArten.Unbekannt:
                    case Enumerations.KontoArten.Sachkonto:
                        {
                            RwSachkonten? SKonten = new RwSachkontenClass();
                            SKonten = fibuJahr.m_Sachkonten;
                            fibuKonto = SKonten.get_SearchFibuKonto(kontoNummer.ToString());
                            break;
                        }
                }

                if ((fibuKonto != null))
                {
                    RwKontenblatt? kontenBlatt = new RwKontenblattClass();
                    kontenBlatt.LoadBuchungen((int)mandantId, Conversions.ToString(fibuKonto.m_KontoNr), fibuJahr.m_Beginn, 1, 15);
                    kontenBlatt.ExpandVerdichtung = 1;

                    int ctr = 0;
                    try
                    {
                        while (kontenBlatt.get_Seek(ctr) == 0)
                        {
                            if (positionsNummern.ContainsKey(kontenBlatt.GetBuchung.m_BuchungsId.ToString()))
                            {
                                // The booking id is read a second time to find the status stored
                                // for it.
                                kontenBlatt.m_IsAbgestimmt = Conversions.ToInteger(positionsNummern[kontenBlatt.GetBuchung.m_BuchungsId.ToString()]);
                            }

                            ctr++;
                        }
                    }
                    catch (Exception ex)
                    {

                        // Wraps failures from seeking or writing the flag, with the same prefix as
                        // the array overload.
                        throw new AddisonException("Fehler beim Ausziffern: " + ex.Message + ex.InnerException?.Message);
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Goes through the given rows and searches each one's booking in its account's sheet for
        /// the fiscal year containing startDatum. Returns false when the client has no fibu project
        /// and true after all rows otherwise. A row whose booking is found raises an
        /// AddisonException.
        /// </summary>
        public bool UpdateBelegnummern(long mandantId, List<KontenblattZeile> listeBuchungen, DateTime startDatum, DateTime endeDatum)
        {
            AddMandant? mandant = new Mandanten().GetMandant((int)mandantId);
            AddProject? fibu = mandant.GetFibuProject;
            if ((fibu != null))
            {
                AddFibuProjectImp? project = new AddFibuProjectImpClass();
                project.AttachMandantenNr(Conversions.ToInteger(mandant.m_MandantenNr));
                // The fiscal year comes from startDatum only.
                RwFibuWJ? fibuJahr = project.get_SearchFibuWJ(startDatum.Month, startDatum.Year);

                foreach (KontenblattZeile buchung in listeBuchungen)
                {
                    RwFibuKonto? fibuKonto = null;
                    // The type is derived per row from its Kontonummer text, so one call can touch
                    // debtor, creditor and general-ledger accounts.
                    Enumerations.KontoArten kontoArt = GetKontoArt(Conversions.ToLong(buchung.Kontonummer));
                    switch (kontoArt)
                    {
                        case Enumerations.KontoArten.Debitoren:
                            {
                                RwDebitorkonten? dKonten = new RwDebitorkontenClass();
                                dKonten = fibuJahr.m_Debitorkonten;
                                // The search uses the Kontonummer text exactly as it is stored in
                                // the row.
                                fibuKonto = dKonten.get_SearchFibuKonto(buchung.Kontonummer);
                                break;
                            }

                        case Enumerations.KontoArten.Kreditoren:
                            {
                                RwKreditorkonten? KKonten = new RwKreditorkontenClass();
                                KKonten = fibuJahr.m_Kreditorkonten;
                                fibuKonto = KKonten.get_SearchFibuKonto(buchung.Kontonummer);
                                break;
                            }

                        case Enumerations.KontoArten.Sachkonto:
                            {
                                RwSachkonten? SKonten = new RwSachkontenClass();
                                SKonten = fibuJahr.m_Sachkonten;
                                fibuKonto = SKonten.get_SearchFibuKonto(buchung.Kontonummer);
                                break;
                            }

                        case Enumerations.KontoArten.Unbekannt:
                            {
                                RwSachkonten? SKonten = new RwSachkontenClass();
                                SKonten = fibuJahr.m_Sachkonten;
                                fibuKonto = SKonten.get_SearchFibuKonto(buchung.Kontonummer);
                                break;
                            }
                    }

                    if ((fibuKonto != null))
                    {
                        RwKontenblatt? kontenBlatt = new RwKontenblattClass();
                        // Loads the whole fiscal year from m_Beginn, independent of the row's own
                        // dates.
                        kontenBlatt.LoadBuchungen((int)mandantId, Conversions.ToString(fibuKonto.m_KontoNr), fibuJahr.m_Beginn, 1, 15);
                        kontenBlatt.ExpandVerdichtung = 1;
                        // Hole Liste der Buchungen im Kontenblatt

                        int ctr = 0;
                        try
                        {
                            while (kontenBlatt.get_Seek(ctr) == 0)
                            {
                                // When the row's BuchungsId is found, an exception saying the
                                // values are read-only is thrown. The catch below wraps it with
                                // the editing prefix, so the first row whose booking exists ends
                                // the method. Rows whose account or booking is not found pass
                                // without change.
                                if ((buchung.BuchungsId ?? "") == (kontenBlatt.GetBuchung.m_BuchungsId.ToString() ?? ""))
                                {
                                    throw new AddisonException("Parameter koennen nicht gesetzt werden, sie sind schreibgeschuetzt!");
                                }

                                ctr++;
                            }
                        }
                        catch (Exception ex)
                        {
                            throw new AddisonException("Fehler beim Editieren der Beleg-Nummern: " + ex.Message + ex.InnerException?.Message);
                        }
                    }

                    // With a debugger attached, execution pauses after each row. Otherwise this
                    // line has no effect.
                    if (Debugger.IsAttached) Debugger.Break();
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Routes to the name lookup for the number's range: 500 goes to SachKontenmane, 12345 to
        /// Debitorenkontenmane and 80000 to Kreditorenkontenmane. Numbers outside these ranges are
        /// handled by the else branch.
        /// </summary>
        public string Kontenmane(int Kontonummer, int MandantenNummer)
        {
            if (Kontonummer > 0 & Kontonummer < 10000)
            {
                return SachKontenmane(Kontonummer, MandantenNummer);
            }
            else if (Kontonummer > 9999 & Kontonummer < 70000)
            {
                return Debitorenkontenmane(Kontonummer, MandantenNummer);
            }
            else if (Kontonummer > 69999 & Kontonummer < 100000)
            {
                return Kreditorenkontenmane(Kontonummer, MandantenNummer);
            }
            else
            {
                // Numbers with six or more digits are routed by their first digit: 123456 goes to
                // the debtor lookup and 812345 to the creditor lookup. Zero and other short
                // numbers fall through to the fallback text.
                if (Kontonummer.ToString().Length >= 6)
                {
                    if (int.Parse(Kontonummer.ToString().Substring(0, 1)) >= 1 & int.Parse(Kontonummer.ToString().Substring(0, 1)) <= 6)
                    {
                        return Debitorenkontenmane(Kontonummer, MandantenNummer);
                    }
                    if (int.Parse(Kontonummer.ToString().Substring(0, 1)) >= 7 & int.Parse(Kontonummer.ToString().Substring(0, 1)) <= 9)
                    {
                        return Kreditorenkontenmane(Kontonummer, MandantenNummer);
                    }
                }

                return "Kontoname nicht ermittelbar";
            }
        }

        /// <summary>
        /// Logs in and returns the client's short name. The connection is left open.
        /// </summary>
        public string Mandantenname(int MandantenNummer)
        {
            addisonConnection.ConnectEx(addisonUser, addisonPasswort);

            return addisonConnection.get_GetMandant(MandantenNummer).m_Kurzname;
        }

        /// <summary>
        /// Looks up a general-ledger account name in the client's last fiscal year. The range check
        /// repeats the one in Kontenmane so direct calls also get the fallback text. Every
        /// exception is swallowed and also yields the fallback.
        /// </summary>
        public string SachKontenmane(int Kontonummer, int MandantenNummer)
        {
            try
            {
                if ((Kontonummer > 0 & Kontonummer < 10000))
                {
                    addisonConnection.ConnectEx(addisonUser, addisonPasswort);
                    AddMandant? mandant = addisonConnection.get_GetMandant(MandantenNummer);
                    if ((mandant != null))
                    {
                        AddProject? fibu = mandant.GetFibuProject;
                        if ((fibu != null))
                        {
                            AddFibuProjectImp? project = new AddFibuProjectImpClass();
                            project.AttachMandantenNr(MandantenNummer);
                            RwFibuWJ? fibuJahr = project.GetLastWJ;
                            RwSachkonten? sachKonten = fibuJahr.m_Sachkonten;
                            RwFibuKonto? fibuKonto = sachKonten.get_SearchFibuKonto(Kontonummer.ToString());
                            // Double quotes are removed and semicolons become underscores, so the
                            // returned name contains neither character.
                            return fibuKonto.m_Kurzbezeichnung.Replace("\"", string.Empty).Replace(";", "_");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return "Kontoname nicht ermittelbar";
        }

        /// <summary>
        /// Same lookup for debtors, in the last fiscal year. A missing account returns the fallback
        /// text explicitly.
        /// </summary>
        public string Debitorenkontenmane(int Kontonummer, int MandantenNummer)
        {
            try
            {
                addisonConnection.ConnectEx(addisonUser, addisonPasswort);
                AddMandant? mandant = addisonConnection.get_GetMandant(MandantenNummer);
                if ((mandant != null))
                {
                    AddProject? fibu = mandant.GetFibuProject;
                    if ((fibu != null))
                    {
                        AddFibuProjectImp? project = new AddFibuProjectImpClass();
                        project.AttachMandantenNr(MandantenNummer);
                        RwFibuWJ? fibuJahr = project.GetLastWJ;
                        RwDebitorkonten? dKonten = fibuJahr.m_Debitorkonten;
                        RwFibuKonto? fibuKonto = dKonten.get_SearchFibuKonto(Kontonummer.ToString());
                        if ((fibuKonto == null))
                        {
                            return "Kontoname nicht ermittelbar";
                        }

                        return fibuKonto.m_Kurzbezeichnung.Replace("\"", string.Empty).Replace(";", "_");
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return "Kontoname nicht ermittelbar";
        }

        /// <summary>
        /// Same lookup for creditors. A missing account makes the property access throw, which the
        /// empty catch turns into the fallback text.
        /// </summary>
        public string Kreditorenkontenmane(int Kontonummer, int MandantenNummer)
        {
            try
            {
                addisonConnection.ConnectEx(addisonUser, addisonPasswort);
                AddMandant? mandant = addisonConnection.get_GetMandant(MandantenNummer);
                if ((mandant != null))
                {
                    AddProject? fibu = mandant.GetFibuProject;
                    if ((fibu != null))
                    {
                        AddFibuProjectImp? project = new AddFibuProjectImpClass();
                        project.AttachMandantenNr(MandantenNummer);
                        RwFibuWJ? fibuJahr = project.GetLastWJ;
                        RwKreditorkonten? kKonten = fibuJahr.m_Kreditorkonten;
                        RwFibuKonto fibuKonto = kKonten.get_SearchFibuKonto(Kontonummer.ToString());
                        return fibuKonto.m_Kurzbezeichnung.Replace("\"", string.Empty).Replace(";", "_");
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return "Kontoname nicht ermittelbar";
        }

        /// <summary>
        /// Writes the given account records to a CSV file in tempPfad, then imports that file into
        /// the client's fibu project and logs each message from the import. Nothing happens for an
        /// empty list. The connection is closed at the end.
        /// </summary>
        public void SetKreditorKontenZuMandant(long addMandantId, string tempPfad, List<AddisonKontoSatz> adKontenListe)
        {
            if (adKontenListe.Count == 0) return;
            // Appends a backslash when missing, so the file name below can simply be concatenated.
            if (!(tempPfad.EndsWith(@"\"))) tempPfad += @"\";

            addisonConnection.ConnectEx(addisonUser, addisonPasswort);
            AddMandant? mandant = addisonConnection.get_GetMandant((int)addMandantId);
            if ((mandant != null))
            {
                var sb = new StringBuilder();
                foreach (var p in adKontenListe)
                {
                    string s = "";
                    // Each record becomes one line of its property values in quotes, separated by
                    // "~". Values 70001 and Test give "70001"~"Test"~, and the Substring below
                    // cuts the trailing "~".
                    foreach (var pi in p.GetType().GetProperties())
                    {
                        s += "\"" + pi.GetValue(p).ToString() + "\"~";
                    }

                    sb.AppendLine(s.Substring(0, s.Length - 1));
                }

                // The client number and the Unix seconds follow "importKonten_" with no separator
                // between them.
                string datei = tempPfad + "importKonten_" + mandant.m_MandantenNr.ToString() + DateTimeOffset.Now.ToUnixTimeSeconds() + ".csv";
                // The import runs only if the file was written. Otherwise the method just closes
                // the connection.
                if (OrdnerUndDateien.DateiAnlegen(datei, sb.ToString(), Encoding.Default))
                {
                    AddProject? fibu = mandant.GetFibuProject;
                    if ((fibu != null))
                    {
                        AddFibuProjectImp? project = new AddFibuProjectImpClass();
                        project.AttachMandantenNr((int)addMandantId);
                        RwBuchungsImport i = new RwBuchungsImportClass();
                        // The import layout comes from the config parameter
                        // "KontenImportTemplate".
                        i.str_ConfigDatei = new Config().GetConfigParameter("KontenImportTemplate").Wert;
                        i.strImportDatei = datei;
                        i.DefaultBuchungsstapelName = "Konto-Import";
                        i.str_BuchungsText = "Konto-Import";
                        // Converts false to 0 under Visual Basic rules.
                        i.m_SichernUndLoeschen = Conversions.ToInteger(false);
                        i.str_ImportVariante = "Addison";

                        string ErrInfo = string.Empty;
                        int PosInFile = 0;

                        int result = i.get_StartImport(mandant.m_MandantenNr, datei);

                        // The first message is always logged, even when empty. Further ones are
                        // read until an empty string comes back. Messages containing "Fehler" are
                        // logged as errors, all others as hints.
                        string er = i.get_FirstErrorDescription(ref ErrInfo, ref PosInFile);
                        if (er.Contains("Fehler")) log(" - " + er, FehlerArten.Fehler);
                        else log(" - " + er, FehlerArten.Hinweis);
                        er = i.get_NextErrorDescription(ref ErrInfo, ref PosInFile);
                        while (!(string.IsNullOrEmpty(er)))
                        {
                            if (er.Contains("Fehler")) log(" - " + er, FehlerArten.Fehler);
                            else log(" - " + er, FehlerArten.Hinweis);
                            er = i.get_NextErrorDescription(ref ErrInfo, ref PosInFile);
                        }
                    }
                }
            }

            // Reached by every path after the early return for an empty list, so the login above
            // is always closed.
            addisonConnection.Close();
        }

        /// <summary>
        /// Returns the chart-of-accounts id of the chosen fiscal year, or 0 when the client or its
        /// fibu project is missing. A missing fiscal year sends a mail and throws. The connection
        /// stays open.
        /// </summary>
        public int GetMandantKontenrahmenId(long addMandantId, DateTime wirtschaftsJahr = default(DateTime))
        {
            addisonConnection.ConnectEx(addisonUser, addisonPasswort);
            AddMandant? mandant = addisonConnection.get_GetMandant((int)addMandantId);
            if ((mandant != null))
            {
                AddProject? fibu = mandant.GetFibuProject;
                if ((fibu != null))
                {
                    AddFibuProjectImp? project = new AddFibuProjectImpClass();
                    project.AttachMandantenNr(mandant.m_MandantenNr);
                    RwFibuWJ? fibuJahr = null;
                    // DateTime.MinValue equals default(DateTime), so leaving out the parameter
                    // selects the last fiscal year.
                    if (wirtschaftsJahr == DateTime.MinValue)
                    {
                        fibuJahr = project.GetLastWJ;
                    }
                    else
                    {
                        fibuJahr = project.get_SearchFibuWJ(wirtschaftsJahr.Month, wirtschaftsJahr.Year);
                    }

                    if ((fibuJahr == null))
                    {
                        string m = $"Es kann kein Wirtschaftsjahr ({wirtschaftsJahr.Year}) fuer den Mandanten {addMandantId} ermittelt werden. Breche ab.";
                        // The recipient is read from the config parameter
                        // "mail_geschaeftsleitung". The mail is sent before the exception carrying
                        // the same text is thrown.
                        Mails.SendMail(new Mail()
                        {
                            Empfaenger = new Config().GetConfigParameter("mail_geschaeftsleitung").Wert,
                            Ueberschrift = "Fehler beim Ermitteln des Kontenrahmens",
                            Text = m,
                            FehlerArt = Enumerations.FehlerArten.Abbruch
                        });

                        throw new AddisonException(m);
                    }

                    // The id is parsed from the string form of m_Kontenrahmen, so non-numeric
                    // content throws a FormatException.
                    return int.Parse(fibuJahr.m_Kontenrahmen.ToString());
                }
            }

            return 0;
        }

        /// <summary>
        /// Does not call ConnectEx itself and uses addisonConnection in whatever state earlier
        /// calls left it. Returns true only when the client, its fibu project and a last fiscal
        /// year all exist. The id is converted with Conversions.ToInteger, so 12 and "12" both
        /// work.
        /// </summary>
        public bool MandantHatFibu(object addMandantId)
        {
            AddMandant? mandant = addisonConnection.get_GetMandant(Conversions.ToInteger(addMandantId));
            if ((mandant != null))
            {
                AddProject? fibu = mandant.GetFibuProject;
                if ((fibu == null)) return false;
                AddFibuProjectImp? project = new AddFibuProjectImpClass();
                project.AttachMandantenNr(mandant.m_MandantenNr);
                RwFibuWJ? fibuJahr = project.GetLastWJ;
                if ((fibuJahr == null)) return false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the lowest unused account number at or above startKontoNummer within the range for
        /// kontoArt, using the last fiscal year's accounts.
        /// </summary>
        public int GetNaechsteFreieKontonummer(string adMandantId, int startKontoNummer, Enumerations.KontoArten kontoArt)
        {
            switch (kontoArt)
            {
                case Enumerations.KontoArten.Sachkonto:
                    {
                        // For general-ledger accounts, only a start above 9999 is reset to 1. Zero
                        // and negative starts are kept.
                        if (startKontoNummer > 9999) startKontoNummer = 1;
                        break;
                    }

                case Enumerations.KontoArten.Debitoren:
                    {
                        // A debtor start outside 10000 to 69999 is reset to 10000.
                        if (startKontoNummer < 10000 | startKontoNummer > 69999) startKontoNummer = 10000;
                        break;
                    }

                case Enumerations.KontoArten.Kreditoren:
                    {
                        // A creditor start below 70000 is reset to 70000. There is no upper bound.
                        if (startKontoNummer < 70000) startKontoNummer = 70000;
                        break;
                    }
            }

            // No date is passed, so GetMandantenKonten reads the last fiscal year and returns its
            // accounts in ascending order.
            List<RwFibuKonto> listeFibuKonten = GetMandantenKonten(Conversions.ToInteger(adMandantId), kontoArt);
            int letzteKontoNummer = startKontoNummer;
            // Skips numbers below the candidate and moves the candidate past each used number; the
            // first gap ends the search. With start 10000 and accounts 10000, 10001 and 10003, the
            // candidate goes to 10001, then to 10002, and 10002 is returned when 10003 is reached.
            // Without a gap, the number after the last account is returned.
            foreach (RwFibuKonto fibuKonto in listeFibuKonten)
            {
                int aktuelleKontoNummer = int.Parse(Conversions.ToString(fibuKonto.m_KontoNr));
                if (aktuelleKontoNummer < letzteKontoNummer) continue;
                if (letzteKontoNummer == aktuelleKontoNummer)
                {
                    // Operators.AddObject adds 1 to the account number object, and the result is
                    // converted back to int.
                    letzteKontoNummer = Conversions.ToInteger(Operators.AddObject(fibuKonto.m_KontoNr, 1));
                }
                else
                    return letzteKontoNummer;
            }
            return letzteKontoNummer;
        }

        /// <summary>
        /// Returns the account's data from the client's last fiscal year. Returns null when the
        /// client is missing, when the number lies outside the three ranges or when the account is
        /// not found.
        /// </summary>
        public ModelsCS.Addison.Konto GetKontoInfo(long adMandantId, long kontoNummer)
        {
            addisonConnection.ConnectEx(addisonUser, addisonPasswort);
            AddMandant? mandant = addisonConnection.get_GetMandant((int)adMandantId);
            if ((mandant == null)) return null;
            Enumerations.KontoArten kontoArt = Enumerations.KontoArten.Unbekannt;
            kontoArt = GetKontoArt(kontoNummer);
            if ((kontoArt == Enumerations.KontoArten.Unbekannt)) return null;
            {
                AddFibuProjectImp? project = new AddFibuProjectImpClass();
                project.AttachMandantenNr(mandant.m_MandantenNr);
                RwFibuKonto? fibuKonto = null;
                switch (kontoArt)
                {
                    case Enumerations.KontoArten.Debitoren:
                        {
                            fibuKonto = project.GetLastWJ.m_Debitorkonten.get_SearchFibuKonto(kontoNummer.ToString());
                            break;
                        }

                    case Enumerations.KontoArten.Kreditoren:
                        {
                            fibuKonto = project.GetLastWJ.m_Kreditorkonten.get_SearchFibuKonto(kontoNummer.ToString());
                            break;
                        }

                    case Enumerations.KontoArten.Sachkonto:
                        {
                            fibuKonto = project.GetLastWJ.m_Sachkonten.get_SearchFibuKonto(kontoNummer.ToString());
                            break;
                        }
                }

                var k = new ModelsCS.Addison.Konto();
                if ((fibuKonto != null))
                {
                    k.MandantId = adMandantId;
                    k.KontoNummer = Conversions.ToLong(fibuKonto.m_KontoNr);
                    k.DatumAngelegt = Conversions.ToDate(fibuKonto.m_AngelegtAm);
                    k.DatumGeaendert = Conversions.ToDate(fibuKonto.m_GeaendertAm);
                    k.NameKurz = Conversions.ToString(fibuKonto.m_Kurzbezeichnung);
                    k.NameLang = Conversions.ToString(fibuKonto.m_Name);
                    // The type stored in the result comes from the account's own IsDebitor and
                    // IsKreditor flags, not from its number range.
                    if (Conversions.ToBoolean(fibuKonto.IsDebitor))
                    {
                        k.KontoArt = Enumerations.KontoArten.Debitoren;
                    }
                    else
                    if (Conversions.ToBoolean(fibuKonto.IsKreditor))
                    {
                        k.KontoArt = Enumerations.KontoArten.Kreditoren;
                    }
                    else
                    {
                        k.KontoArt = Enumerations.KontoArten.Sachkonto;
                    }

                    return k;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Logs in and returns true whenever the connection finds the client. A newly constructed
        /// project object is never null, so the second check cannot return false.
        /// </summary>
        public bool istRechnungswesen(long mandantId)
        {
            AddMandant? mandant = new Mandanten().GetMandant((int)mandantId);
            addisonConnection.ConnectEx(addisonUser, addisonPasswort);
            AddMandant? tmpMandant = addisonConnection.get_GetMandant((int)mandantId);
            if ((tmpMandant == null)) return false;
            AddFibuProjectImp? project = new AddFibuProjectImpClass();
            if ((project == null)) return false;
            return true;
        }

        /// <summary>
        /// Maps a number to its account type: 1 to 9999 is Sachkonto, 10000 to 69999 Debitoren,
        /// 70000 to 99999 Kreditoren. Zero, negative numbers and numbers from 100000 up are
        /// Unbekannt, unlike Kontenmane, which routes six-digit numbers by their first digit.
        /// </summary>
        private Enumerations.KontoArten GetKontoArt(long kontoNummer)
        {
            Enumerations.KontoArten kontoArt = Enumerations.KontoArten.Unbekannt;
            if (kontoNummer > 0L & kontoNummer <= 9999L)
            {
                kontoArt = Enumerations.KontoArten.Sachkonto;
            }
            else if (kontoNummer >= 10000L & kontoNummer <= 69999L)
            {
                kontoArt = Enumerations.KontoArten.Debitoren;
            }
            else if (kontoNummer >= 70000L & kontoNummer <= 99999L)
            {
                kontoArt = Enumerations.KontoArten.Kreditoren;
            }

            return kontoArt;
        }

        ~Konten()
        {
        }
    }
}
