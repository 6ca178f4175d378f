/*
 * Shared machinery of the DATEV converters. The constructor builds the api login from the parser,
 * loads the account resolver and the country list synchronously, and presets the client number in
 * the header. A subclass then fills Daten and calls InnerDatevDatenErstellen, which first merges
 * AddisonBuchungen into the booking stack. It then writes up to three kinds of file into Fertig
 * (bookings as CSV or ZIP, debtor/creditor master data, payroll lines) and collects their paths in
 * ErgebnisDateien. Api calls for logging, counters and the firm record log or swallow their
 * failures, and the source file is archived and marked only when at least one file was written.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Land = Ralvitix.ModelsCS.GlobalRalvitixApi.Land;
using Logging = Ralvitix.ModelsCS.GlobalRalvitixApi.Logging;
using LoginDaten = Ralvitix.ModelsCS.GlobalRalvitixApi.LoginDaten;
using Zaehler = Ralvitix.ModelsCS.GlobalRalvitixApi.Zaehler;

namespace Ralvitix.LogikCS.Konverter
{
    /// <summary>
    /// Basis der Konverter nach DATEV. Der Aufrufer füllt am <see cref="vFirmenZuParser"/> die Datei (AktuelleDatei), Encoding,
    /// Warteschlangenpfade und den Api-Zugang; der Konstruktor der Unterklasse liest die Datei (InnerReadFromFile) und schreibt
    /// mit <see cref="InnerDatevDatenErstellen"/> den EXTF-Buchungsstapel (mit document.xml und Belegen als ZIP) in den Ordner Fertig.
    /// </summary>
    public abstract class DatevBase
    {
        /// <summary>Standard-Software "BMD" der Firma (Firmen.StandardSoftwareId)</summary>
        public const int StandardSoftwareIdBmd = 9;

        /// <summary>
        /// Supplies the source file, the queue paths, the api credentials and the flags read
        /// throughout the class.
        /// </summary>
        protected vFirmenZuParser _parser;
        protected Tools.Kontenermittler _kontenErmittler;
        private ZALLABEX_GLOBAL_API_Entities _datenbank;
        /// <summary>
        /// Firm record cached by InnerErmittleIstBmdZielSystem. It stays null after a failed read,
        /// so the next call asks the api again.
        /// </summary>
        private ModelsCS.GlobalRalvitixApi.Firmen _firma;

        /// <summary>Ergebnis der Konvertierung</summary>
        public Container Daten { get; protected set; } = new Container();

        /// <summary>Api-Zugang aus dem Parser</summary>
        public LoginDaten LoginDaten { get; }

        /// <summary>Erlöskonto, Steuerschlüssel und OSS-Angaben der Erlöskonverter</summary>
        protected Tools.HabenErmittler HabenErmittler { get; }

        /// <summary>Alle Länder der Api (Laender/GetAlleLaender)</summary>
        protected List<Land> AlleLaender { get; }

        /// <summary>Pfade der geschriebenen Dateien (EXTF-CSV, ZIP-Paket, Stammdaten, Lohn)</summary>
        public List<string> ErgebnisDateien { get; } = new List<string>();

        /// <summary>Datenbank der Global-Api; wird erst bei der ersten Verwendung geöffnet</summary>
        protected ZALLABEX_GLOBAL_API_Entities _entities => _datenbank ??= new ZALLABEX_GLOBAL_API_Entities(_parser.IsDebug ? env.development : env.production);

        /// <summary>
        /// Registers the code-page provider once per process. Without it,
        /// Encoding.GetEncoding(1252) in InnerDatevDatenErstellen throws on .NET Core.
        /// </summary>
        static DatevBase()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        protected DatevBase(vFirmenZuParser parser)
        {
            _parser = parser ?? throw new ArgumentNullException(nameof(parser));
            // FirmenNummer falls back to parser.FirmenNummer when ApiFirmenNummer is null or
            // empty.
            LoginDaten = new LoginDaten
            {
                FirmenId = parser.FirmenId,
                FirmenKundenId = parser.FirmenKundenId,
                Url = parser.ApiUrl,
                Login = parser.ApiLogin,
                Password = parser.ApiPasswort,
                FirmenNummer = string.IsNullOrEmpty(parser.ApiFirmenNummer) ? parser.FirmenNummer : parser.ApiFirmenNummer
            };
            _kontenErmittler = new Tools.Kontenermittler(parser.FirmenId, parser.FirmenKundenId, LoginDaten);
            // .Result blocks the constructor until the api answers, and an exception there aborts
            // construction. A null answer becomes an empty list, so InnerGetLaender then always
            // falls back to Sitzland.
            AlleLaender = new RalvitixApi.Laender(LoginDaten).GetAlleLaender().Result ?? new List<Land>();
            HabenErmittler = new Tools.HabenErmittler(_kontenErmittler, AlleLaender);
            // The customer number from the account resolver wins. Otherwise the parser value is
            // used, and an empty string when both are null.
            Daten.Header.Mandantennummer = _kontenErmittler.FirmenKunde?.KundenNummer ?? parser.FirmenKundenKundenNummer ?? string.Empty;
        }

        /// <summary>
        /// Meldung ins Protokoll des Containers und über die Logging-Api
        /// </summary>
        protected void InnerLog(string text, FehlerArten fehlerArt)
        {
            // The line is appended before the api call so that the container protocol keeps it
            // even when the call fails.
            Daten.Protokoll.AppendLine($"{DateTime.Now:dd.MM.yyyy HH:mm:ss} [{fehlerArt}] {text}");
            try
            {
                // Wait() makes the call synchronous. Any exception, including an unreachable api,
                // is caught below and dropped.
                new RalvitixApi.Logging(LoginDaten).SetLoggingAsync(new Logging
                {
                    Anwender = Environment.UserName,
                    Anwendung = "Konverter " + GetType().Name,
                    Datum = DateTime.Now,
                    FirmenId = _parser.FirmenId,
                    LoggingsThemenId = (int)fehlerArt,
                    Text = text
                }).Wait();
            }
            catch (Exception)
            {
                // Protokoll im Container bleibt erhalten, auch wenn die Api nicht erreichbar ist
            }
        }

        /// <summary>
        /// Debitoren-/Kreditorenkonto in der Länge der Personenkonten (Sachkontenlänge + 1) des Mandanten
        /// </summary>
        protected string GetPersonenkontoPadded(string konto)
        {
            // With a Sachkontenlänge of 4 (also the default when there is no FirmenKunde), the
            // account is padded to 5 characters.
            int laenge = _kontenErmittler.FirmenKunde?.DatevSachkontoLaenge ?? 4;
            return Tools.KontoPadding.Padde(konto, laenge + 1, true);
        }

        /// <summary>
        /// Zielsystem der Firma ist BMD (Firmen.StandardSoftwareId über die Api)
        /// </summary>
        protected bool InnerErmittleIstBmdZielSystem()
        {
            try
            {
                // ??= asks the api only while _firma is still null. After a failure the method
                // returns false, because null never equals StandardSoftwareIdBmd.
                _firma ??= new RalvitixApi.Firmen(LoginDaten).GetFirmaAsync(_parser.FirmenId).Result;
            }
            catch (Exception ex)
            {
                InnerLog("Firma konnte nicht gelesen werden: " + ex.Message, FehlerArten.Warnung);
            }
            return _firma?.StandardSoftwareId == StandardSoftwareIdBmd;
        }

        /// <summary>Rechnungs-, Liefer- und Lagerland aus ISO-Codes (leere Codes: Sitzland)</summary>
        protected LaenderAuswahl InnerGetLaender(string rechnungsIso, string lieferIso, string lagerIso)
        {
            // Compares the trimmed code case-insensitively with IsoCode2, so " de" matches "DE".
            // Null, empty or unknown codes give HabenErmittler.Sitzland.
            Land Finde(string iso) => AlleLaender.FirstOrDefault(l => string.Equals(l.IsoCode2, (iso ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase)) ?? HabenErmittler.Sitzland;
            return new LaenderAuswahl { EmpfaengerLand = Finde(rechnungsIso), LieferLand = Finde(lieferIso), Lagerland = Finde(lagerIso) };
        }

        /// <summary>
        /// Zähler an die Statistik-Api (Statistik/SetStatistikZaehler)
        /// </summary>
        protected void InnerSetCounter(int saetze, int mitBeleg, LizenzServerZaehlThema thema)
        {
            try
            {
                // Failures are only logged as Warnung, so a missing counter never stops the
                // export.
                new RalvitixApi.Statistik(LoginDaten).SetStatistikZaehlerAsync(new Zaehler
                {
                    FirmenId = _parser.FirmenId,
                    AnzahlImporte = saetze,
                    AnzahlBelege = mitBeleg,
                    FirmenKundenName = _parser.FirmenKundenKurzbezeichnung ?? string.Empty,
                    FirmenKundenNummer = Daten.Header.Mandantennummer,
                    Parser = _parser.ParserName ?? GetType().Name,
                    Quelle = _parser.AktuelleDatei?.DateiNameOriginal ?? string.Empty,
                    ZaehlerThemenId = thema
                }).Wait();
            }
            catch (Exception ex)
            {
                InnerLog("Zähler konnte nicht gesetzt werden: " + ex.Message, FehlerArten.Warnung);
            }
        }

        /// <summary>
        /// Schreibt das Ergebnis in WarteschlangenPfade.Fertig: die Buchungen (AddisonBuchungen, soweit nicht schon im Buchungsstapel)
        /// als EXTF-Buchungsstapel, mit Belegen als ZIP-Paket samt document.xml; Debitoren/Kreditoren als EXTF-Stammdaten; Lohn im Ralvitix-Lohnformat.
        /// Danach Zähler, Archivierung der Quelldatei und Vermerk an der Warteschlange.
        /// </summary>
        protected void InnerDatevDatenErstellen()
        {
            // Must run first, so that appended Addison bookings count in the Buchungsstapel check
            // below and their dates reach DatumsListe for the header.
            InnerUebernehmeAddisonBuchungen();
            string fertig = _parser.WarteschlangenPfade.Fertig;
            // Fails before any file is written or archived.
            if (string.IsNullOrEmpty(fertig)) throw new InvalidOperationException("WarteschlangenPfade.Fertig ist nicht gesetzt.");
            Directory.CreateDirectory(fertig);
            string basisName = InnerErzeugeBasisName();
            // Windows-1252 with replacement fallback: characters outside the code page are written
            // as "?" instead of throwing.
            Encoding enc = Encoding.GetEncoding(1252, EncoderFallback.ReplacementFallback, DecoderFallback.ReplacementFallback);

            // The header is filled and a booking file written only when the merged stack has at
            // least one booking.
            if (Daten.Buchungsstapel.Count > 0)
            {
                InnerSetzeHeader();
                string csvName = basisName + ".csv";
                int mitBeleg = Daten.Buchungsstapel.Count(b => ToolsAllgemein.IstBediBeleglink(b.Beleglink));
                // With receipts, the CSV, document.xml and the receipt files are staged in a
                // unique temp folder and zipped into Fertig. An existing ZIP of the same name is
                // deleted first, because ZipFile.CreateFromDirectory throws if the target exists.
                if (Daten.ExportPaket.XmlBelegIndex.Count > 0)
                {
                    string tmp = Path.Combine(Path.GetTempPath(), "datev_" + Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(tmp);
                    try
                    {
                        ToolsAllgemein.SchreibeDatevBuchstapelDatei(Path.Combine(tmp, csvName), Daten.Header, Daten.Buchungsstapel, enc);
                        InnerSchreibeBelegIndex(tmp);
                        Daten.ExportPaket.PaketName = basisName + ".zip";
                        string zip = Path.Combine(fertig, Daten.ExportPaket.PaketName);
                        if (File.Exists(zip)) File.Delete(zip);
                        ZipFile.CreateFromDirectory(tmp, zip);
                        ErgebnisDateien.Add(zip);
                    }
                    finally
                    {
                        // Removes the staging folder even when writing or zipping failed.
                        Directory.Delete(tmp, true);
                    }
                }
                else
                {
                    // Without receipts, the bare CSV goes straight to Fertig and also serves as
                    // PaketName.
                    Daten.ExportPaket.PaketName = csvName;
                    ToolsAllgemein.SchreibeDatevBuchstapelDatei(Path.Combine(fertig, csvName), Daten.Header, Daten.Buchungsstapel, enc);
                    ErgebnisDateien.Add(Path.Combine(fertig, csvName));
                }
                InnerSetCounter(Daten.Buchungsstapel.Count, mitBeleg, LizenzServerZaehlThema.konverterNachDatev);
            }

            // The converter's own debtors/creditors come first, followed by the converted Addison
            // ones.
            var stammdaten = Daten.DebitorenKreditoren.Concat(Daten.AddisonDebitorenKreditoren.Select(InnerWandleDebKred)).ToList();
            if (stammdaten.Count > 0)
            {
                // basisName starts with "EXTF_", so the master-data file becomes "EXTF_DebKred_…"
                // next to the booking file.
                string pfad = Path.Combine(fertig, basisName.Replace("EXTF_", "EXTF_DebKred_") + ".csv");
                InnerSchreibeDebitorenKreditoren(pfad, stammdaten, enc);
                ErgebnisDateien.Add(pfad);
                InnerSetCounter(stammdaten.Count, 0, LizenzServerZaehlThema.konverterDebKred);
            }

            if (Daten.Lohn != null && Daten.Lohn.Count > 0)
            {
                string pfad = Path.Combine(fertig, basisName.Replace("EXTF_", "Lohn_") + ".csv");
                // Twelve semicolon-separated fields, with fields 5, 6, 8 and 9 left empty. Hours
                // and amount use the German decimal comma, so 7.5 hours becomes "7,50".
                File.WriteAllLines(pfad, Daten.Lohn.Select(l => string.Join(";", l.Firmennummer, l.Personalnummer, l.Lohnart, l.Kostenstelle, string.Empty, string.Empty,
                    l.Abrechnungszeitraum.ToString("dd.MM.yyyy"), string.Empty, string.Empty, l.AnzahlTage, l.AnzahlStunden.ToString("0.00", CultureInfo.GetCultureInfo("de-DE")),
                    l.Betrag.ToString("0.00", CultureInfo.GetCultureInfo("de-DE")))), enc);
                ErgebnisDateien.Add(pfad);
                InnerSetCounter(Daten.Lohn.Count, 0, LizenzServerZaehlThema.lohn);
            }

            // When nothing was written, only a Hinweis is logged. The source file is then neither
            // archived nor marked as processed.
            if (ErgebnisDateien.Count == 0)
            {
                InnerLog($"Keine Buchungen in {_parser.AktuelleDatei?.DateiNameOriginal}.", FehlerArten.Hinweis);
                return;
            }
            // Files are added in the order bookings, master data, payroll, so the first one
            // present is recorded as the result name.
            InnerNachVerarbeitung(Path.GetFileName(ErgebnisDateien[0]));
        }

        /// <summary>
        /// AddisonBuchungen, die der Konverter nicht schon selbst in den Buchungsstapel gestellt hat, als DATEV-Zeilen anfügen
        /// </summary>
        private void InnerUebernehmeAddisonBuchungen()
        {
            // Key of nine fields joined with "|". Two bookings count as the same only if all nine
            // values match.
            static string Schluessel(Buchungsstapel b) => string.Join("|", b.Umsatz, b.SollHabenKennzeichen, b.Konto, b.Gegenkonto, b.BUSchluessel, b.Belegdatum, b.Belegfeld1, b.Belegfeld2, b.Buchungstext);
            // Counts how many bookings the converter already put into the stack under each key.
            var vorhanden = Daten.Buchungsstapel.GroupBy(Schluessel).ToDictionary(g => g.Key, g => g.Count());
            foreach (var satz in Daten.AddisonBuchungen)
            {
                var b = satz.DatevBuchungsstapel;
                string key = Schluessel(b);
                // Each existing booking cancels one Addison booking with the same key. With two
                // identical bookings in the stack and three matching Addison records, the first
                // two are skipped and the third is appended.
                if (vorhanden.TryGetValue(key, out int n) && n > 0)
                {
                    vorhanden[key] = n - 1;
                    continue;
                }
                Daten.Buchungsstapel.Add(b);
                // Only appended bookings add their date. An unparseable date comes back as
                // MinValue and is not added.
                DateTime d = Tools.DatumsTools.TryParse(satz.BelegDatum, "de");
                if (d != DateTime.MinValue) Daten.DatumsListe.Add(d);
            }
        }

        private void InnerSetzeHeader()
        {
            // Unset dates are dropped. Without any date, both DatumVon and DatumBis become today.
            var daten = Daten.DatumsListe.Where(d => d > DateTime.MinValue).ToList();
            DateTime von = daten.Count > 0 ? daten.Min() : DateTime.Today, bis = daten.Count > 0 ? daten.Max() : DateTime.Today;
            // The fiscal year is looked up by the earliest booking date. Without a match, its
            // start falls back to 1 January of that year.
            var wj = _kontenErmittler.Wirtschaftsjahr(von);
            var kunde = _kontenErmittler.FirmenKunde;
            Header h = Daten.Header;
            h.Kennzeichen = DatevFormat.EXTF;
            h.Versionsnummer = 700;
            h.Formatkategorie = DatevFormatkategorie.Buchungsstapel;
            h.Formatname = DatevFormatName.Buchungsstapel;
            h.Formatversion = DatevFormatversion.Buchungsstapel;
            h.ErzeugtAm = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            h.Herkunft = "RE";
            h.ExportiertVon = "TaxPilot";
            // A Beraternummer already set is kept. Otherwise FirmenId 25, for example, gives 1025.
            if (h.Beraternummer == 0) h.Beraternummer = 1000 + (int)_parser.FirmenId;
            h.WirtschaftsjahrBeginn = (wj?.Start ?? new DateTime(von.Year, 1, 1)).ToString("yyyyMMdd");
            h.Sachkontenlaenge = kunde?.DatevSachkontoLaenge ?? 4;
            h.DatumVon = von.ToString("yyyyMMdd");
            h.DatumBis = bis.ToString("yyyyMMdd");
            // Only an empty Bezeichnung is filled, with the parser name or else the class name,
            // cut to 30 characters.
            if (string.IsNullOrEmpty(h.Bezeichnung)) h.Bezeichnung = (_parser.ParserName ?? GetType().Name) is string b && b.Length > 30 ? b.Substring(0, 30) : (_parser.ParserName ?? GetType().Name);
            h.Buchungstyp = DatevBuchungstypHeader.Finanzbuchfuehrung;
            h.Waehrung = DatevWaehrung.EUR;
            // SKR03 if either the fiscal year or the customer says SKR03. Every other case,
            // including both null, gives SKR04.
            h.Sachkontenrahmen = wj?.Kontenrahmen == (int)DatevSachkontenrahmen.SKR03 || kunde?.DatevSachkontenrahmen == (int)DatevSachkontenrahmen.SKR03 ? DatevSachkontenrahmen.SKR03 : DatevSachkontenrahmen.SKR04;
        }

        /// <summary>document.xml (DATEV Belegverweise, BEDI-Guid → Dateiname) und die Belege aus AusgangsBelege</summary>
        private void InnerSchreibeBelegIndex(string ordner)
        {
            // UTF-8 without a byte-order mark.
            var einstellungen = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            using (var xml = XmlWriter.Create(Path.Combine(ordner, "document.xml"), einstellungen))
            {
                const string ns = "http://xml.datev.de/bedi/tps/document/v05.0";
                xml.WriteStartElement("archive", ns);
                xml.WriteAttributeString("version", "5.0");
                xml.WriteAttributeString("generatingSystem", "TaxPilot");
                xml.WriteStartElement("header", ns);
                xml.WriteElementString("date", ns, DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss"));
                xml.WriteEndElement();
                xml.WriteStartElement("content", ns);
                // One document element per index entry links the BEDI guid to the file name inside
                // the ZIP.
                foreach (var beleg in Daten.ExportPaket.XmlBelegIndex)
                {
                    xml.WriteStartElement("document", ns);
                    xml.WriteAttributeString("guid", beleg.Guid.ToString());
                    xml.WriteAttributeString("processID", "1");
                    xml.WriteStartElement("extension", ns);
                    // Writes the attribute xsi:type="File" in the XML Schema instance namespace.
                    xml.WriteAttributeString("xsi", "type", "http://www.w3.org/2001/XMLSchema-instance", "File");
                    xml.WriteAttributeString("name", beleg.BelegName);
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                }
                xml.WriteEndElement();
                xml.WriteEndElement();
            }
            foreach (var beleg in Daten.ExportPaket.XmlBelegIndex)
            {
                // The source is QuellDateiname, else BelegName. Relative names are resolved under
                // AusgangsBelege, or under the working directory when that path is null.
                string quelle = string.IsNullOrEmpty(beleg.QuellDateiname) ? beleg.BelegName : beleg.QuellDateiname;
                if (!Path.IsPathRooted(quelle)) quelle = Path.Combine(_parser.WarteschlangenPfade.AusgangsBelege ?? string.Empty, quelle);
                string ziel = Path.Combine(ordner, beleg.BelegName);
                // A name already copied is skipped, so duplicate entries yield one file. A missing
                // source is only logged, and its index entry stays in document.xml.
                if (File.Exists(quelle) && !File.Exists(ziel)) File.Copy(quelle, ziel);
                else if (!File.Exists(quelle)) InnerLog($"Beleg {quelle} nicht gefunden.", FehlerArten.Warnung);
            }
        }

        /// <summary>
        /// A non-numeric KONTO becomes 0 and null texts become empty. Every converted entry is
        /// typed Unternehmen.
        /// </summary>
        private static DebitorenKreditoren InnerWandleDebKred(ModelsCS.GlobalRalvitixApi.Addison.AddisonDebitorenKreditoren a) => new DebitorenKreditoren
        {
            Konto = int.TryParse(a.KONTO, out int konto) ? konto : 0,
            Firma = a.BEZEICHNUNG ?? string.Empty,
            Anrede = a.ANREDE ?? string.Empty,
            Strasse = a.STRASSE ?? string.Empty,
            Postleitzahl = a.PLZ ?? string.Empty,
            Ort = a.ORT ?? string.Empty,
            Land = a.LAND ?? string.Empty,
            EMail = a.EMAIL ?? string.Empty,
            Telefon = a.TELEFON1 ?? string.Empty,
            UStId = a.USTID ?? string.Empty,
            IBAN = a.IBAN1 ?? string.Empty,
            BIC = a.SWIFT1 ?? string.Empty,
            Adressatentyp = DatevAdressatentyp.Unternehmen
        };

        /// <summary>EXTF Debitoren/Kreditoren (Formatkategorie 16, Version 5): die Adressfelder bis E-Mail, EU-Land/EU-UStID und die erste Bankverbindung (IBAN, SWIFT)</summary>
        private void InnerSchreibeDebitorenKreditoren(string pfad, List<DebitorenKreditoren> liste, Encoding enc)
        {
            // Quotes a field and doubles inner quotes: a"b becomes "a""b". Null becomes "".
            static string Q(string s) => "\"" + (s ?? string.Empty).Replace("\"", "\"\"") + "\"";
            var h = Daten.Header;
            var kunde = _kontenErmittler.FirmenKunde;
            // Row one is the EXTF header and row two the column names. Each entry then adds one
            // row in the same column order.
            var zeilen = new List<string>
            {
                string.Join(";", Q("EXTF"), 700, (int)DatevFormatkategorie.DebitorenKreditoren, Q("Debitoren/Kreditoren"), (int)DatevFormatversion.DebitorenKreditoren, DateTime.Now.ToString("yyyyMMddHHmmssfff"), "", Q("RE"), Q("TaxPilot"), Q(""),
                    h.Beraternummer == 0 ? 1000 + (int)_parser.FirmenId : h.Beraternummer, h.Mandantennummer, (_kontenErmittler.Wirtschaftsjahr(DateTime.Today)?.Start ?? new DateTime(DateTime.Today.Year, 1, 1)).ToString("yyyyMMdd"),
                    kunde?.DatevSachkontoLaenge ?? 4, "", "", Q(""), Q(""), "", "", "", Q(""), "", Q(""), "", "", Q(""), "", Q(""), Q(""), Q("")),
                "Konto;Name (Adressatentyp Unternehmen);Unternehmensgegenstand;Name (Adressatentyp natürl. Person);Vorname (Adressatentyp natürl. Person);Name (Adressatentyp keine Angabe);Adressatentyp;Kurzbezeichnung;EU-Land;EU-UStID;Anrede;Titel/Akad. Grad;Adelstitel;Namensvorsatz;Adressart;Straße;Postfach;Postleitzahl;Ort;Land;Versandzusatz;Adresszusatz;Abweichende Anrede;Abw. Zustellbezeichnung 1;Abw. Zustellbezeichnung 2;Kennz. Korrespondenzadresse;Adresse Gültig von;Adresse Gültig bis;Telefon;Bemerkung (Telefon);Telefon GL;Bemerkung (Telefon GL);E-Mail;Bemerkung (E-Mail);Internet;Bemerkung (Internet);Fax;Bemerkung (Fax);Sonstige;Bemerkung (Sonstige);Bankleitzahl 1;Bankbezeichnung 1;Bank-Kontonummer 1;Länderkennzeichen 1;IBAN-Nr. 1;Leerfeld;SWIFT-Code 1"
            };
            foreach (var d in liste)
            {
                // An entry counts as a company when typed Unternehmen, or when it has no type but
                // a Firma name.
                bool unternehmen = d.Adressatentyp == DatevAdressatentyp.Unternehmen || (d.Adressatentyp == DatevAdressatentyp.KeineAngabe && !string.IsNullOrEmpty(d.Firma));
                // For persons "Nachname, Vorname" with stray commas and spaces trimmed, so an
                // empty Vorname leaves just the Nachname. It is cut to 15 characters below.
                string kurz = unternehmen ? d.Firma : (d.Nachname + ", " + d.Vorname).Trim(' ', ',');
                // Spaces are removed, and two leading letters split off as EU country. "DE
                // 123456789" gives "DE" and "123456789". Otherwise the whole id goes to EU-UStID
                // with an empty country.
                string ustId = d.UStId.Replace(" ", string.Empty), euLand = ustId.Length > 2 && char.IsLetter(ustId[0]) && char.IsLetter(ustId[1]) ? ustId.Substring(0, 2) : string.Empty;
                // Adressatentyp is "2" for companies and "1" for persons. The address type is
                // always "STR".
                zeilen.Add(string.Join(";", d.Konto, Q(unternehmen ? d.Firma : ""), Q(""), Q(unternehmen ? "" : d.Nachname), Q(unternehmen ? "" : d.Vorname), Q(""),
                    Q(unternehmen ? "2" : "1"), Q(kurz.Length > 15 ? kurz.Substring(0, 15) : kurz), Q(euLand), Q(ustId.Substring(euLand.Length)), Q(d.Anrede), Q(""), Q(""), Q(""), Q("STR"), Q(d.Strasse), Q(""),
                    Q(d.Postleitzahl), Q(d.Ort), Q(d.Land), Q(""), Q(""), Q(""), Q(""), Q(""), "", "", "", Q(d.Telefon), Q(""), Q(""), Q(""), Q(d.EMail),
                    Q(""), Q(""), Q(""), Q(""), Q(""), Q(""), Q(""), Q(""), Q(""), Q(""), Q(""), Q(d.IBAN), Q(""), Q(d.BIC)));
            }
            File.WriteAllLines(pfad, zeilen, enc);
        }

        private string InnerErzeugeBasisName()
        {
            // Uses the original file name without extension, or the class name when there is no
            // current file.
            string original = Path.GetFileNameWithoutExtension(_parser.AktuelleDatei?.DateiNameOriginal ?? GetType().Name);
            string kunde = Daten.Header.Mandantennummer;
            // Prefixes the customer number unless the name already starts with it. Customer
            // "12345" and file "buchungen.csv" give "EXTF_12345_TP_buchungen_" plus a timestamp to
            // the millisecond.
            if (!string.IsNullOrEmpty(kunde) && !original.StartsWith(kunde)) original = kunde + "_TP_" + original;
            return $"EXTF_{original}_{DateTime.Now:yyyyMMddHHmmssfff}";
        }

        /// <summary>Quelldatei archivieren (FirmenDatenArchivierung) und die Verarbeitung an der Warteschlange vermerken</summary>
        private void InnerNachVerarbeitung(string ergebnisName)
        {
            var datei = _parser.AktuelleDatei;
            // Without a current file, nothing is archived or marked.
            if (datei == null) return;
            string archiv = _parser.WarteschlangenPfade.Archiv;
            // The source file is moved, not copied, and only when archiving is enabled, an archive
            // path is set and the file still exists.
            if (_parser.FirmenDatenArchivierung && !string.IsNullOrEmpty(archiv) && File.Exists(datei.DateiPfad))
            {
                Directory.CreateDirectory(archiv);
                string ziel = Path.Combine(archiv, datei.DateiNameOriginal ?? Path.GetFileName(datei.DateiPfad));
                // On a name clash the timestamp is appended after the extension, as in
                // "x.csv_yyyyMMddHHmmss".
                if (File.Exists(ziel)) ziel += "_" + DateTime.Now.ToString("yyyyMMddHHmmss");
                File.Move(datei.DateiPfad, ziel);
            }
            // The file is marked as processed even when it was not archived.
            datei.Verarbeitet = true;
            datei.verarbeitetDatum = DateTime.Now;
            datei.DateiNameNachVerarbeitung = ergebnisName;
        }

        /// <summary>Rechnungs- (Empfänger-), Liefer- und Lagerland eines Vorgangs</summary>
        public class LaenderAuswahl
        {
            public Land EmpfaengerLand { get; set; }
            public Land LieferLand { get; set; }
            public Land Lagerland { get; set; }
        }
    }
}
