// Stand-in for the ADDISON COM interop (Interop.afibu.dll, afibu.RwBuchungsImportClass: cfg + CSV import) — NOT the real ADDISON.
// StartImport parses the .cfg written by ConfigGenerator<T> and the '~' CSV, and appends every accepted row
// to <data folder>/importe.json so tests can see what ADDISON received. KONTO rows are also added to addison.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using AddisonStub.Daten;

namespace afibu
{
    /// <summary>Booking/account import: set the properties, call StartImport, then read the error descriptions and counters.</summary>
    public partial class RwBuchungsImportClass : RwBuchungsImport
    {
        private readonly List<Fehlermeldung> _fehler = new();
        private int _fehlerPosition;

        /// <summary>Path of the .cfg control file.</summary>
        public string str_ConfigDatei { get; set; } = "";
        /// <summary>Path of the CSV data file (StartImport's second argument wins when it is not empty).</summary>
        public string strImportDatei { get; set; } = "";
        public string DefaultBuchungsstapelName { get; set; } = "";
        public string str_BuchungsText { get; set; } = "";
        public string str_ImportVariante { get; set; } = "";
        /// <summary>Accepts bool (dynamic callers) or 0/1 (static callers). Only recorded in importe.json.</summary>
        public object m_SichernUndLoeschen { get; set; } = false;

        /// <summary>Accepted BUCHUNG rows of the last StartImport.</summary>
        public int AnzahlImportierteBuchungen { get; private set; }
        /// <summary>Accepted rows of any kind (BUCHUNG, KONTO ...) of the last StartImport.</summary>
        public int AnzahlImportierteZeilen { get; private set; }

        /// <summary>
        /// Runs the import for the Mandant. Returns 0 = all rows accepted, 1 = some rows rejected (see error descriptions),
        /// -1 = nothing imported (unknown Mandant, unreadable cfg/CSV, every row rejected).
        /// </summary>
        public object StartImport(int mandantenNr, string importDatei)
        {
            _fehler.Clear();
            _fehlerPosition = 0;
            AnzahlImportierteBuchungen = 0;
            AnzahlImportierteZeilen = 0;

            var csvDatei = string.IsNullOrWhiteSpace(importDatei) ? strImportDatei : importDatei;
            try
            {
                return InnerImport(mandantenNr, csvDatei ?? "");
            }
            catch (Exception ex)
            {
                Fehler($"Fehler: Import abgebrochen ({ex.GetType().Name})", ex.Message, 0);
                AnzahlImportierteBuchungen = 0;
                AnzahlImportierteZeilen = 0;
                return -1;
            }
        }

        /// <summary>First message of the last import; null when there is none.</summary>
        public string? FirstErrorDescription(out string meldung, out int zeile)
        {
            _fehlerPosition = 0;
            if (_fehler.Count == 0)
            {
                meldung = "";
                zeile = 0;
                return null;
            }
            return NextErrorDescription(out meldung, out zeile);
        }

        /// <summary>Next message; "" (never null) after the last one.</summary>
        public string NextErrorDescription(out string meldung, out int zeile)
        {
            if (_fehlerPosition >= _fehler.Count)
            {
                meldung = "";
                zeile = 0;
                return "";
            }
            var f = _fehler[_fehlerPosition++];
            meldung = f.Meldung;
            zeile = f.Zeile;
            return f.Beschreibung;
        }

        private int InnerImport(int mandantenNr, string csvDatei)
        {
            var mandant = Datenbestand.Laden().Mandanten.FirstOrDefault(m => m.MandantenNr == mandantenNr);
            if (mandant == null)
            {
                Fehler($"Fehler: Mandant {mandantenNr} ist in ADDISON nicht vorhanden", $"Mandant {mandantenNr} unbekannt", 0);
                return -1;
            }
            if (!mandant.Fibu)
            {
                Fehler($"Fehler: Mandant {mandantenNr} hat keine Finanzbuchhaltung", $"Mandant {mandantenNr} ohne Fibu-Projekt", 0);
                return -1;
            }
            if (string.IsNullOrWhiteSpace(str_ConfigDatei) || !File.Exists(str_ConfigDatei))
            {
                Fehler("Fehler: Steuerdatei nicht gefunden", $"str_ConfigDatei='{str_ConfigDatei}'", 0);
                return -1;
            }
            if (string.IsNullOrWhiteSpace(csvDatei) || !File.Exists(csvDatei))
            {
                Fehler("Fehler: Importdatei nicht gefunden", $"Importdatei='{csvDatei}'", 0);
                return -1;
            }

            var cfg = Steuerdatei.Lesen(str_ConfigDatei);
            if (cfg.Saetze.Count == 0)
            {
                Fehler("Fehler: Steuerdatei enthaelt keinen Satzbereich ([BUCHUNG], [KONTO] ...) mit nummerierten Feldern", str_ConfigDatei, 0);
                return -1;
            }

            var importId = Guid.NewGuid().ToString("N");
            var jetzt = DateTime.Now;
            var stapel = string.IsNullOrWhiteSpace(DefaultBuchungsstapelName) ? $"Import {jetzt:dd.MM.yyyy HH:mm}" : DefaultBuchungsstapelName;
            bool sichern = AlsBool(m_SichernUndLoeschen);
            var eintraege = new List<ImportEintrag>();
            var neueKonten = new List<Dictionary<string, string>>();
            int zeilenGesamt = 0;

            var zeilen = Textdatei.LeseZeilen(csvDatei);
            for (int i = 0; i < zeilen.Length; i++)
            {
                int zeilenNr = i + 1;
                if (zeilenNr < cfg.ErsteImportZeile) continue;
                var zeile = zeilen[i];
                if (string.IsNullOrWhiteSpace(zeile)) continue;
                zeilenGesamt++;

                var werte = CsvZerlegen(zeile, cfg.Separator);
                var satz = cfg.Waehle(werte);
                if (werte.Count == satz.Felder.Count + 1 && werte[^1].Length == 0)
                    werte.RemoveAt(werte.Count - 1); // every row written by 005 ends with a separator
                if (werte.Count != satz.Felder.Count)
                {
                    Fehler($"Fehler: Zeile {zeilenNr}: {werte.Count} Felder statt {satz.Felder.Count} laut [{satz.Name}]", Kuerzen(zeile), zeilenNr);
                    continue;
                }

                var felder = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (int f = 0; f < satz.Felder.Count; f++)
                {
                    var name = satz.Felder[f];
                    var key = name;
                    for (int n = 2; felder.ContainsKey(key); n++) key = $"{name}#{n}";
                    felder[key] = werte[f];
                }

                if (!PruefeZeile(satz.Name, felder, mandant, cfg, zeilenNr, zeile)) continue;

                if (string.Equals(satz.Name, "KONTO", StringComparison.OrdinalIgnoreCase)) neueKonten.Add(felder);
                if (string.Equals(satz.Name, "BUCHUNG", StringComparison.OrdinalIgnoreCase)) AnzahlImportierteBuchungen++;
                AnzahlImportierteZeilen++;

                eintraege.Add(new ImportEintrag
                {
                    ImportId = importId,
                    Zeitpunkt = jetzt,
                    MandantenNr = mandantenNr,
                    Art = satz.Name.ToUpperInvariant(),
                    Stapelname = stapel,
                    BuchungsText = str_BuchungsText ?? "",
                    ImportVariante = str_ImportVariante ?? "",
                    SichernUndLoeschen = sichern,
                    ConfigDatei = str_ConfigDatei,
                    ImportDatei = csvDatei,
                    Zeilennummer = zeilenNr,
                    Felder = new Dictionary<string, string>(felder),
                });
            }

            if (zeilenGesamt == 0)
                Hinweis("Hinweis: Importdatei enthaelt keine Datenzeilen", csvDatei, 0);

            Datenbestand.ImporteAnhaengen(eintraege);
            if (neueKonten.Count > 0) KontenUebernehmen(mandantenNr, neueKonten);

            if (eintraege.Count == 0 && zeilenGesamt > 0) return -1;
            return _fehler.Any(f => f.IstFehler) ? 1 : 0;
        }

        private bool PruefeZeile(string satzName, Dictionary<string, string> felder, MandantDaten mandant, Steuerdatei cfg, int zeilenNr, string zeile)
        {
            if (felder.TryGetValue("KONTO", out var konto) && string.IsNullOrWhiteSpace(konto))
            {
                Fehler($"Fehler: Zeile {zeilenNr}: KONTO fehlt", Kuerzen(zeile), zeilenNr);
                return false;
            }

            if (string.Equals(satzName, "BUCHUNG", StringComparison.OrdinalIgnoreCase))
            {
                felder.TryGetValue("BUCHUNGSDATUMTAG", out var datumText);
                if (string.IsNullOrWhiteSpace(datumText)) felder.TryGetValue("BELEGDATUM", out datumText);
                if (string.IsNullOrWhiteSpace(datumText))
                {
                    Fehler($"Fehler: Zeile {zeilenNr}: kein Buchungsdatum (BUCHUNGSDATUMTAG/BELEGDATUM)", Kuerzen(zeile), zeilenNr);
                    return false;
                }
                if (!DatumLesen(datumText, out var datum))
                {
                    Fehler($"Fehler: Zeile {zeilenNr}: Datum '{datumText}' ungueltig (erwartet TT.MM.JJJJ)", Kuerzen(zeile), zeilenNr);
                    return false;
                }
                if (!(mandant.Wirtschaftsjahre ?? new()).Any(w => w.Beginn.Date <= datum && w.Ende.Date >= datum))
                {
                    Fehler($"Fehler: Zeile {zeilenNr}: Datum {datum:dd.MM.yyyy} liegt in keinem Wirtschaftsjahr von Mandant {mandant.MandantenNr}", Kuerzen(zeile), zeilenNr);
                    return false;
                }
                if (felder.TryGetValue("BETRAG", out var betrag) && !cfg.BetragEnglisch && Regex.IsMatch(betrag.Trim(), @"^-?\d+\.\d{1,2}$"))
                    Hinweis($"Warnung: Zeile {zeilenNr}: BETRAG '{betrag}' hat einen Dezimalpunkt, die Steuerdatei sagt BETRAG_ENGLISCH=0 (Dezimalkomma)", Kuerzen(zeile), zeilenNr);
            }

            if (string.Equals(satzName, "KONTO", StringComparison.OrdinalIgnoreCase))
            {
                if (!int.TryParse((konto ?? "").Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out var nr) || nr <= 0)
                {
                    Fehler($"Fehler: Zeile {zeilenNr}: Kontonummer '{konto}' ungueltig", Kuerzen(zeile), zeilenNr);
                    return false;
                }
                if (nr > mandant.KreditorenBis)
                {
                    Fehler($"Fehler: Zeile {zeilenNr}: Kontonummer {nr} liegt ausserhalb der Kontenbereiche (max. {mandant.KreditorenBis})", Kuerzen(zeile), zeilenNr);
                    return false;
                }
            }
            return true;
        }

        /// <summary>Adds/updates imported KONTO rows in every fiscal year of the Mandant (addison.json).</summary>
        private static void KontenUebernehmen(int mandantenNr, List<Dictionary<string, string>> konten)
        {
            Datenbestand.Aendern(daten =>
            {
                var m = daten.Mandanten.FirstOrDefault(x => x.MandantenNr == mandantenNr);
                if (m == null) return;
                foreach (var wj in m.Wirtschaftsjahre ?? new())
                {
                    foreach (var f in konten)
                    {
                        int nr = int.Parse(f["KONTO"].Trim(), CultureInfo.InvariantCulture);
                        bool person = nr >= m.DebitorenVon;
                        var liste = nr >= m.KreditorenVon ? wj.Kreditoren : nr >= m.DebitorenVon ? wj.Debitoren : wj.Sachkonten;
                        var k = liste.FirstOrDefault(x => x.KontoNr == nr);
                        if (k == null)
                        {
                            k = new KontoDaten { KontoNr = nr };
                            liste.Add(k);
                        }
                        Setze(f, v => k.Name = v, "BEZEICHNUNG", "KONTOBEZ");
                        Setze(f, v => k.Kurzbezeichnung = v, "KURZBEZ");
                        Setze(f, v => k.Hinweis = v, "HINWEIS");
                        if (!person) continue;
                        var p = k.PersonenKonto ??= new PersonenKontoDaten();
                        Setze(f, v => p.Ansprechpartner = v, "ANSPRECHPARTNER");
                        Setze(f, v => p.Strasse = v, "STRASSE");
                        Setze(f, v => p.PLZ = v, "PLZ");
                        Setze(f, v => p.Ort = v, "ORT");
                        Setze(f, v => p.Land = v, "LAND");
                        Setze(f, v => p.Telefon = v, "TELEFON1");
                        Setze(f, v => p.Autotelefon = v, "MOBIL");
                        Setze(f, v => p.Fax = v, "TELEFAX");
                        Setze(f, v => p.Email = v, "EMAIL");
                        Setze(f, v => p.Webadresse = v, "WEBADRESSE");
                        Setze(f, v => p.USTID = v, "USTID");
                        Setze(f, v => p.Steuernummer = v, "STEUERNUMMER");
                        Setze(f, v => p.IBAN = v, "IBAN1");
                        Setze(f, v => p.SWIFT = v, "SWIFT1");
                        Setze(f, v => p.Bankname = v, "BANKNAME1");
                        Setze(f, v => p.Zahlungsart = v, "ZAHLUNGSART");
                        Setze(f, v => p.Kundennummer = v, "KUNDENNUMMER");
                        Setze(f, v => p.Kurzbezeichnung = v, "KURZBEZ");
                    }
                }
            });
        }

        private static void Setze(Dictionary<string, string> felder, Action<string> setzen, params string[] namen)
        {
            foreach (var n in namen)
            {
                if (felder.TryGetValue(n, out var v) && !string.IsNullOrWhiteSpace(v))
                {
                    setzen(v.Trim());
                    return;
                }
            }
        }

        /// <summary>
        /// Splits one CSV line. Quoted fields: "" inside = one quote; a quote not followed by the separator
        /// or the line end is taken literally (005 does not escape quotes in values).
        /// </summary>
        internal static List<string> CsvZerlegen(string zeile, char separator)
        {
            var werte = new List<string>();
            var sb = new StringBuilder();
            int i = 0;
            while (true)
            {
                sb.Clear();
                if (i < zeile.Length && zeile[i] == '"')
                {
                    i++;
                    while (i < zeile.Length)
                    {
                        char c = zeile[i];
                        if (c == '"')
                        {
                            if (i + 1 < zeile.Length && zeile[i + 1] == '"')
                            {
                                // "" right before the separator/line end: a literal quote ending the value, then the closing quote
                                if (i + 2 >= zeile.Length || zeile[i + 2] == separator) { sb.Append('"'); i += 2; break; }
                                sb.Append('"'); i += 2; continue;
                            }
                            if (i + 1 >= zeile.Length || zeile[i + 1] == separator) { i++; break; }
                            sb.Append('"'); i++; continue;
                        }
                        sb.Append(c); i++;
                    }
                    // skip anything up to the next separator
                    while (i < zeile.Length && zeile[i] != separator) sb.Append(zeile[i++]);
                }
                else
                {
                    while (i < zeile.Length && zeile[i] != separator) sb.Append(zeile[i++]);
                }
                werte.Add(sb.ToString());
                if (i >= zeile.Length) break;
                i++; // separator
            }
            return werte;
        }

        internal static bool DatumLesen(string text, out DateTime datum)
        {
            var t = text.Trim().Split(' ')[0]; // Datum vorn, eine Uhrzeit dahinter wird nicht gelesen
            string[] formate = { "dd.MM.yyyy", "d.M.yyyy", "dd.MM.yy", "ddMMyyyy", "yyyy-MM-dd" };
            return DateTime.TryParseExact(t, formate, CultureInfo.InvariantCulture, DateTimeStyles.None, out datum);
        }

        private static bool AlsBool(object? wert)
        {
            try { return wert != null && Convert.ToBoolean(wert, CultureInfo.InvariantCulture); }
            catch { return false; }
        }

        private static string Kuerzen(string s) => s.Length <= 200 ? s : s.Substring(0, 200) + "...";

        private void Fehler(string beschreibung, string meldung, int zeile) => _fehler.Add(new Fehlermeldung(beschreibung, meldung, zeile, true));

        private void Hinweis(string beschreibung, string meldung, int zeile) => _fehler.Add(new Fehlermeldung(beschreibung, meldung, zeile, false));

        private sealed record Fehlermeldung(string Beschreibung, string Meldung, int Zeile, bool IstFehler);
    }

    /// <summary>Parsed .cfg control file ([FORMAT] + one or more record sections with "n=FIELD" lines).</summary>
    internal sealed class Steuerdatei
    {
        public int ErsteImportZeile { get; private set; } = 1;
        public char Separator { get; private set; } = ';';
        public bool BetragEnglisch { get; private set; }
        public List<Satzbereich> Saetze { get; } = new();

        public static Steuerdatei Lesen(string pfad)
        {
            var cfg = new Steuerdatei();
            var bereiche = new List<(string Name, List<KeyValuePair<string, string>> Werte)>();
            (string Name, List<KeyValuePair<string, string>> Werte)? aktuell = null;

            foreach (var roh in Textdatei.LeseZeilen(pfad))
            {
                var zeile = roh.Trim();
                if (zeile.Length == 0 || zeile.StartsWith(";") || zeile.StartsWith("#")) continue;
                if (zeile.StartsWith("[") && zeile.EndsWith("]"))
                {
                    aktuell = (zeile.Substring(1, zeile.Length - 2).Trim(), new List<KeyValuePair<string, string>>());
                    bereiche.Add(aktuell.Value);
                    continue;
                }
                int gleich = roh.IndexOf('=');
                if (gleich < 0 || aktuell == null) continue;
                aktuell.Value.Werte.Add(new(roh.Substring(0, gleich).Trim(), roh.Substring(gleich + 1)));
            }

            foreach (var (name, werte) in bereiche)
            {
                if (string.Equals(name, "FORMAT", StringComparison.OrdinalIgnoreCase))
                {
                    foreach (var (k, v) in werte)
                    {
                        var wert = v.Trim();
                        switch (k.ToUpperInvariant())
                        {
                            case "ERSTEIMPORTZEILE":
                                if (int.TryParse(wert, out var ez)) cfg.ErsteImportZeile = ez;
                                break;
                            case "SEPARATOR":
                                if (wert.Equals("TAB", StringComparison.OrdinalIgnoreCase) || wert == "\\t") cfg.Separator = '\t';
                                else if (wert.Length > 0) cfg.Separator = wert[0];
                                else if (v.Length > 0) cfg.Separator = v[0];
                                break;
                            case "BETRAG_ENGLISCH":
                                cfg.BetragEnglisch = wert == "1";
                                break;
                        }
                    }
                    continue;
                }

                // Field numbers are ranked: the k-th smallest number is CSV column k (0- or 1-based numbering and gaps both work).
                var felder = werte
                    .Select((kv, pos) => (kv, pos))
                    .Where(x => int.TryParse(x.kv.Key, NumberStyles.Integer, CultureInfo.InvariantCulture, out _))
                    .OrderBy(x => int.Parse(x.kv.Key, CultureInfo.InvariantCulture)).ThenBy(x => x.pos)
                    .Select(x => x.kv.Value.Trim())
                    .ToList();
                if (felder.Count == 0) continue;
                var satzart = werte.FirstOrDefault(kv => kv.Key.Equals("SATZART", StringComparison.OrdinalIgnoreCase)).Value?.Trim() ?? "";
                cfg.Saetze.Add(new Satzbereich(name, satzart, felder));
            }
            return cfg;
        }

        /// <summary>Picks the record section for a row: by its SATZART value when there are several sections.</summary>
        public Satzbereich Waehle(List<string> werte)
        {
            if (Saetze.Count == 1) return Saetze[0];
            foreach (var s in Saetze)
            {
                int idx = s.Felder.FindIndex(f => f.Equals("SATZART", StringComparison.OrdinalIgnoreCase));
                if (idx >= 0 && idx < werte.Count && s.Satzart.Length > 0 && string.Equals(werte[idx].Trim(), s.Satzart, StringComparison.OrdinalIgnoreCase))
                    return s;
            }
            return Saetze[0];
        }
    }

    internal sealed record Satzbereich(string Name, string Satzart, List<string> Felder);

    internal static class Textdatei
    {
        static Textdatei()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>Reads a text file as UTF-8 (with or without BOM) or, if that fails, as Windows-1252.</summary>
        public static string[] LeseZeilen(string pfad)
        {
            var bytes = File.ReadAllBytes(pfad);
            string text;
            try
            {
                text = new UTF8Encoding(false, true).GetString(bytes);
                if (text.Length > 0 && text[0] == '\uFEFF') text = text.Substring(1);
            }
            catch (DecoderFallbackException)
            {
                text = Encoding.GetEncoding(1252).GetString(bytes);
            }
            return text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
        }
    }
}
