/*
 * Reads and inspects bookings in an Addison financial accounting client through the afibu and
 * addisonbasics objects, using the connection inherited from Connect. Kontoblatt_lesen finds the
 * financial year and the account of the chosen kind, then loads that account's bookings into an
 * RwKontenblatt. It copies each position into a KontoblattZeile and returns the connection and the
 * loaded sheet in a Ruegabe. BeleglinkTausch walks every booking stack of a year and prints to the
 * console each booking whose document link starts with one of four prefixes, along with all its
 * account assignment lines.
 */
using System;
using System.Collections.Generic;
using afibu;
using addisonbasics;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Addison;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Ralvitix.LogikCS.Addison
{
    /// <summary>
    /// Both public methods call addisonConnection.Connect themselves before they look up a client.
    /// </summary>
    public class Kontenblatt : Connect
    {

        public Kontenblatt() : base() { }
        /// <summary>
        /// Passes user and password to the Connect base for the Addison login.
        /// </summary>
        public Kontenblatt(string user, string passwort)
            : base(user, passwort)
        {
        }
        /// <summary>
        /// Appends one KontoblattZeile to kontoblatt for each booking position of the account, in
        /// the year that get_GetWJDate returns for WJ. It creates the list when it is null and
        /// keeps any entries already in it. Mandant must be numeric text because
        /// Conversions.ToInteger converts it. When the client, year or account is not found, the
        /// list gets no rows and the returned MyKBlatt is null.
        /// </summary>
        public Ruegabe Kontoblatt_lesen(string Mandant, string Konto, DateTime WJ, ref List<KontoblattZeile> kontoblatt, KontoArten Kontotyp = KontoArten.Sachkonto)
        {

            addisonConnection.Connect();
            RwKontenblatt MyKBlatt = null;

            // Because of ref, a caller can pass null and get the new list back.
            if (kontoblatt == null)
                kontoblatt = new List<KontoblattZeile>();

            bool wjsetzen = true;
            // The client object here only confirms that the client exists and has a Fibu project.
            // The query itself runs through a separate AddFibuProjectImpClass that is attached by
            // the same number.
            AddMandant mymandant = addisonConnection.get_GetMandant(Conversions.ToInteger(Mandant));

            if (mymandant != null && mymandant.GetFibuProject != null)
            {
                AddFibuProjectImp Abfrageprojekt;
                Abfrageprojekt = new AddFibuProjectImpClass();
                Abfrageprojekt.AttachMandantenNr(Conversions.ToInteger(Mandant));
                RwFibuWJ MyWJ = Abfrageprojekt.get_GetWJDate(WJ);
                // An empty account object is the value kept when MyWJ is null and the switch is
                // skipped.
                RwFibuKonto Konto_Fibu = new RwFibuKontoClass();
                // Without braces, this if guards only the switch.
                if (MyWJ != null)
                switch (Kontotyp)
                {
                    case KontoArten.Sachkonto:
                        RwSachkonten RwSK = MyWJ.m_Sachkonten;
                        Konto_Fibu = RwSK.get_SearchFibuKonto(Konto);
                        break;
                    case KontoArten.Debitorkonto:
                        RwDebitorkonten rwDeKo = MyWJ.m_Debitorkonten;
                        Konto_Fibu = rwDeKo.get_SearchFibuKonto(Konto);
                        break;
                    case KontoArten.Kreditorkonto:
                        RwKreditorkonten rwKrKo = MyWJ.m_Kreditorkonten;
                        Konto_Fibu = rwKrKo.get_SearchFibuKonto(Konto);
                        break;
                    // Any KontoArten value other than the three listed is searched among the
                    // Sachkonten.
                    default:
                        RwSK = MyWJ.m_Sachkonten;
                        Konto_Fibu = RwSK.get_SearchFibuKonto(Konto);
                        break;

                }


                // Strings.Len returns 0 for a null or empty KontoNr, and 0 converts to false, so
                // an account without a number loads no bookings.
                if (MyWJ != null && Konto_Fibu != null && Conversions.ToBoolean(Strings.Len(Konto_Fibu.m_KontoNr)))
                {
                    Console.WriteLine("Suche Buchungen im Konto zusammen  Bitte Warten!");
                    MyKBlatt = new RwKontenblattClass();
                    // Bookings are loaded by client number and the found account's number,
                    // starting from the year's m_Beginn date.
                    MyKBlatt.LoadBuchungen(Conversions.ToInteger(Mandant), Konto_Fibu.m_KontoNr, MyWJ.m_Beginn, (int) iTT_Enum.iTT_Auswahl, 15);
                    MyKBlatt.ExpandVerdichtung = 1;

                    long position = 0;

                    // Positions are read from 0 upward until get_Seek returns anything other than
                    // 0, and after each seek the m_ properties and GetBuchung are read for that
                    // position. For example, if three positions exist, rows 0, 1 and 2 are added
                    // and the seek to 3 ends the loop.
                    while (MyKBlatt.get_Seek((int)position) == 0)
                    {

                        Console.WriteLine($"Mandant: {Mandant}    Konto: {Konto}    Position: {position}    Beginn WJ: {MyWJ.m_Beginn.ToString("dd.MM.yyyy")}");
                        // Nothingkiller turns null text into an empty string before Trim, and CRLF
                        // pairs are removed from each value. Betrag is formatted with two decimals
                        // and parsed back, so 12.5 becomes 12.50. Fields with no source are set to
                        // empty strings, and POS records the seek position.
                        kontoblatt.Add(new KontoblattZeile()

                        {
                            Angelegt_Datum = (Nothingkiller(MyKBlatt.GetBuchung.m_ErfasstAm.ToString())).Trim().Replace($"\r\n", string.Empty).Trim(),
                            Angelegt = Nothingkiller(MyKBlatt.GetBuchung.m_ErfasstAm),
                            Angelegt_Uhrzeit = Nothingkiller(MyKBlatt.GetBuchung.m_ErfasstAm.ToString()).Trim().Replace($"\r\n", string.Empty).Trim(),
                            Angelegt_User = Nothingkiller(MyKBlatt.m_ErfasstVon).Trim().Replace($"\r\n", string.Empty).Trim(),
                            Belegdatum = (Nothingkiller(MyKBlatt.m_BelegDatum.ToString())).Trim().Replace($"\r\n", string.Empty).Trim(),
                            Belegnummer_1 = (Nothingkiller(MyKBlatt.m_BelegNr)).Trim().Replace($"\r\n", string.Empty).Trim(),
                            Belegnummer_2 = (Nothingkiller(MyKBlatt.m_BelegNr2)).Trim().Replace($"\r\n", string.Empty).Trim(),
                            Betrag = Conversions.ToDecimal((Nothingkiller(MyKBlatt.m_Betrag.ToString("0.00"))).Trim().Replace($"\r\n", string.Empty).Trim()),
                            Buchungsdatum = (Nothingkiller(MyKBlatt.m_BuchungsDatum.ToString())).Trim().Replace($"\r\n", string.Empty).Trim(),
                            Buchungskreis = (Nothingkiller(MyKBlatt.m_Buchungskreis.ToString())).Trim().Replace($"\r\n", string.Empty).Trim(),
                            Buchungsschluessel = (Nothingkiller(MyKBlatt.m_Buchungsschluessel)).Trim().Replace($"\r\n", string.Empty).Trim(),
                            Buchungstext = (Nothingkiller(MyKBlatt.m_Buchungstext)).Trim().Replace($"\r\n", string.Empty).Trim(),
                            Gegenkonto = (Nothingkiller(MyKBlatt.m_Gegenkonto)).Trim().Replace($"\r\n", string.Empty).Trim(),
                            Geprueft = (Nothingkiller(MyKBlatt.m_IsAbgestimmt.ToString())).Trim().Replace($"\r\n", string.Empty).Trim(),
                            Journalseite = (Nothingkiller(MyKBlatt.m_JournalSeite.ToString())).Trim().Replace($"\r\n", string.Empty).Trim(),
                            Kontonummer = (Nothingkiller(MyKBlatt.m_Konto)).Trim().Replace($"\r\n", string.Empty).Trim(),
                            Kost_1 = (Nothingkiller(MyKBlatt.m_Kost1)).Trim().Replace($"\r\n", string.Empty).Trim(),
                            Kost_2 = (Nothingkiller(MyKBlatt.m_Kost2)).Trim().Replace($"\r\n", string.Empty).Trim(),
                            Mandantennummer = (Mandant).Trim().Replace($"\r\n", string.Empty).Trim(),
                            Menge = (Nothingkiller(MyKBlatt.m_Menge.ToString())).Trim().Replace($"\r\n", string.Empty).Trim(),
                            Nettodatum = (string.Empty),
                            Skontierfaehiger_Betrag = string.Empty,
                            Skonto = (string.Empty),
                            Steuer = (string.Empty),
                            Steuerschluessel = (Nothingkiller(MyKBlatt.m_Steuerschluessel)).Trim(),
                            Transaktionsbetrag = string.Empty,
                            Valutadatum = (string.Empty),
                            Waehrungsschluessel = (Nothingkiller(MyKBlatt.m_WaehrungID)).Trim().Replace($"\r\n", string.Empty).Trim(),
                            Ausgeziffert = (string.Empty),
                            AusgeziffertKennung = (string.Empty),
                            Automatic = MyKBlatt.GetBuchung.m_isAutomatik,
                            Documentenlink = MyKBlatt.m_BelegLink,
                            Eingabe = MyKBlatt.GetBuchung.m_IsEingabe,
                            POS = (int)position
                        });

                        // Incrementing only after the Add keeps POS equal to the position that was
                        // just read.
                        position++;
                    }

                }
            }

            // MyKBlatt stays null on every path that loaded no account, so callers must check it
            // before use.
            return new Ruegabe()
            {
                Boman = this.addisonConnection,
                MyKBlatt = MyKBlatt
            };

        }

        /// <summary>
        /// For each booking stack in the year that get_GetWJDate returns for WJ, prints the
        /// bookings whose trimmed BelegLink starts with one of four recognised prefixes, showing
        /// every field of each of their account assignment lines. The method only reads and prints.
        /// </summary>
        public void BeleglinkTausch(string Mandant, DateTime WJ)
        {
            addisonConnection.Connect();
            Console.WriteLine($"Starte Addisonabfrage");
            AddMandant mymandant = addisonConnection.get_GetMandant(Conversions.ToInteger(Mandant));

            if (mymandant != null && mymandant.GetFibuProject != null)
            {
                AddFibuProjectImp Abfrageprojekt;
                Abfrageprojekt = new AddFibuProjectImpClass();
                Console.WriteLine($"Suche Mandanten {Mandant}");
                Abfrageprojekt.AttachMandantenNr(Conversions.ToInteger(Mandant));
                Console.WriteLine($"Setze Wirtschaftsjahr  {WJ.ToShortDateString()}");
                RwFibuWJ MyWJ = Abfrageprojekt.get_GetWJDate(WJ);
                if (MyWJ != null)
                {
                    RwBuchungsstapelWJ colBuchungsStapel = MyWJ.getBuchungsstapelWJ;
                    // The filter is set before m_Count is read, so the loop bounds come from the
                    // filtered collection.
                    colBuchungsStapel.SetFilterOnAlleBuchStapel();
                    // Indexes run from 0 to m_Count - 1. The first stack message adds 1 to the
                    // number, while the per-booking line prints the zero-based index.
                    for (int nStapel = 0, loopTo = colBuchungsStapel.m_Count - 1; nStapel <= loopTo; nStapel++)
                    {
                        RwBuchungsstapel myStapel = colBuchungsStapel.get_Get(nStapel);
                        Console.WriteLine($"{myStapel.m_Name} StapelNR: {nStapel + 1}");
                        for (int nZeile = 0, loopTo1 = myStapel.AnzahlBuchungen - 1; nZeile <= loopTo1; nZeile++)

                        {
                            RwBuchung myBuchung = myStapel.get_GetBuchung(nZeile);
                            // Bookings whose link is empty or all blanks are skipped.
                            if (!string.IsNullOrEmpty(myBuchung.m_BelegLink.Trim()))
                            {

                                // Only links with one of the four prefixes are printed. The colour
                                // set below shows which prefix matched, and white is restored
                                // after the booking.
                                if (myBuchung.m_BelegLink.Trim().StartsWith("exec://:ADD:") || myBuchung.m_BelegLink.Trim().StartsWith("addison-gui") || myBuchung.m_BelegLink.Trim().StartsWith("file://") || myBuchung.m_BelegLink.Trim().StartsWith("smartconnect:"))
                                {
                                    if (myBuchung.m_BelegLink.Trim().StartsWith("file://"))
                                    {
                                        Console.ForegroundColor = ConsoleColor.DarkGreen;
                                    }
                                    else if (myBuchung.m_BelegLink.Trim().StartsWith("addison-gui"))
                                    {
                                        Console.ForegroundColor = ConsoleColor.DarkRed;
                                    }
                                    else if (myBuchung.m_BelegLink.Trim().StartsWith("smartconnect:"))
                                    {
                                        Console.ForegroundColor = ConsoleColor.DarkBlue;
                                    }
                                    else if (myBuchung.m_BelegLink.Trim().StartsWith("exec://:ADD:"))
                                    {
                                        Console.ForegroundColor = ConsoleColor.DarkYellow;
                                    }
                                    else
                                    {
                                        Console.ForegroundColor = ConsoleColor.White;
                                    }

                                    Console.WriteLine($"Buchungsstapel: {nStapel}  {myStapel.m_Name}  Buchungssatz: {nZeile}  {myBuchung.m_BelegLink} BuchungsID: {myBuchung.m_BuchungsId}");

                                    bool wert = true;
                                    int zeilenummer = 0;
                                    myBuchung.SeekKontierZeile(zeilenummer);
                                    while (wert == true)
                                    {

                                        Console.WriteLine($"BelegDatum  {myBuchung.m_BelegDatum}");
                                        Console.WriteLine($"BelegLink  {myBuchung.m_BelegLink}");
                                        Console.WriteLine($"Belegnummer1  {myBuchung.m_Belegnummer1}");
                                        Console.WriteLine($"Belegnummer2  {myBuchung.m_Belegnummer2}");
                                        Console.WriteLine($"Belegnummer2Eingabe  {myBuchung.m_Belegnummer2Eingabe}");
                                        Console.WriteLine($"Betrag  {myBuchung.m_Betrag}");
                                        Console.WriteLine($"BuchungsId  {myBuchung.m_BuchungsId}");
                                        Console.WriteLine($"Buchungskreis  {myBuchung.m_Buchungskreis}");
                                        Console.WriteLine($"BuchungsNotiz   {myBuchung.m_BuchungsNotiz}");
                                        Console.WriteLine($"BuchungsNotizTyp  {myBuchung.m_BuchungsNotizTyp}");
                                        Console.WriteLine($"Buchungsnr  {myBuchung.m_Buchungsnr}");
                                        Console.WriteLine($"Buchungsschluessel  {myBuchung.m_Buchungsschluessel}");
                                        Console.WriteLine($"Buchungstext  {myBuchung.m_Buchungstext}");
                                        Console.WriteLine($"ErfasserVorsystem  {myBuchung.m_ErfasserVorsystem}");
                                        Console.WriteLine($"ErfasstAm  {myBuchung.m_ErfasstAm}");
                                        Console.WriteLine($"ErfasstVon  {myBuchung.m_ErfasstVon}");
                                        Console.WriteLine($"Erfassungsdatum  {myBuchung.m_Erfassungsdatum}");
                                        Console.WriteLine($"ErfassungVorsystem  {myBuchung.m_ErfassungVorsystem}");
                                        Console.WriteLine($"FilialNr  {myBuchung.m_FilialNr}");
                                        Console.WriteLine($"FreiesFeld(0)  {myBuchung.get_m_FreiesFeld(0)}");
                                        Console.WriteLine($"GeaendertAm   {myBuchung.m_GeaendertAm}");
                                        Console.WriteLine($"GeaendertVon  {myBuchung.m_GeaendertVon}");
                                        Console.WriteLine($"Gegenkonto  {myBuchung.m_Gegenkonto}");
                                        Console.WriteLine($"GesamtSkonto  {myBuchung.m_GesamtSkonto}");
                                        Console.WriteLine($"isAutomatik   {myBuchung.m_isAutomatik}");
                                        Console.WriteLine($"IsEingabe  {myBuchung.m_IsEingabe}");
                                        Console.WriteLine($"IsValidPos  {myBuchung.m_IsValidPos}");
                                        Console.WriteLine($"Konto  {myBuchung.m_Konto}");
                                        Console.WriteLine($"Kost1  {myBuchung.m_Kost1}");
                                        Console.WriteLine($"Kost2   {myBuchung.m_Kost2}");
                                        Console.WriteLine($"KostLeistungsDatum   {myBuchung.m_KostLeistungsDatum}");
                                        Console.WriteLine($"LeistungsDatum  {myBuchung.m_LeistungsDatum}");
                                        Console.WriteLine($"Steuerbetrag  {myBuchung.m_Steuerbetrag}");
                                        Console.WriteLine($"SteuerProzentsatz  {myBuchung.m_SteuerProzentsatz}");
                                        Console.WriteLine($"Steuerschluessel  {myBuchung.m_Steuerschluessel}");
                                        Console.WriteLine($"TransaktionsBetrag  {myBuchung.m_TransaktionsBetrag}");
                                        Console.WriteLine($"VersteuerungsZeitraum  {myBuchung.m_VersteuerungsZeitraum}");
                                        Console.WriteLine($"Waehrung  {myBuchung.m_Waehrung}");
                                        Console.WriteLine($"Zahlungsart  {myBuchung.m_Zahlungsart}");
                                        Console.WriteLine($"IsWaehrung  {myBuchung.get_IsWaehrung(myBuchung.m_Waehrung)}");




                                        // After printing, the next line is selected, and the loop
                                        // ends once that line's Konto is null, empty or
                                        // whitespace. With two assignment lines, for example, the
                                        // seeks go to 0, 1 and 2, and the loop stops at 2.
                                        zeilenummer += 1;
                                        myBuchung.SeekKontierZeile(zeilenummer);
                                        if (String.IsNullOrWhiteSpace(myBuchung.m_Konto) & String.IsNullOrWhiteSpace(myBuchung.m_Konto))
                                            wert = false;
                                    }
                                    Console.ForegroundColor = ConsoleColor.White;
                                }
                            }
                        }
                    }
                }

            }

        }


        /// <summary>
        /// Returns the given DateTime and supplies the Angelegt value in Kontoblatt_lesen.
        /// </summary>
        private static DateTime Nothingkiller(DateTime text)
        {
            if (text == null)
                return DateTime.MinValue;
            else
                return text;
        }
        /// <summary>
        /// Maps null to an empty string so that Trim and Replace in Kontoblatt_lesen work on every
        /// text value.
        /// </summary>
        private static string Nothingkiller(string text)
        {
            if (text == null)
                return string.Empty;
            else
                return text;
        }


    }

    /// <summary>
    /// Result of Kontoblatt_lesen: the connection that was used and the loaded account sheet, or
    /// null for the sheet when nothing was loaded.
    /// </summary>
    public class Ruegabe
    {
        public AddBOManager Boman { get; set; }
        public RwKontenblatt MyKBlatt { get; set; }

    }

    /// <summary>
    /// Derives from Connect with only a parameterless constructor, so it has just the inherited
    /// members.
    /// </summary>
    public class Kosten : Connect
    {

        public Kosten() : base() { }
    }
}
