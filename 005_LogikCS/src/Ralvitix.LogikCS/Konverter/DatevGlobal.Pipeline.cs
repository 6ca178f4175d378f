/*
 * Unpacks an uploaded DATEV ZIP into a unique temporary working folder and also unpacks any ZIPs
 * nested one level inside it. For each CSV it removes line breaks inside quoted fields, raises the
 * header version and sets the advisor and client numbers, then counts records and document links.
 * Files are repacked with document.xml and the document images into a new ZIP in the queue's
 * finished folder. The per-file results collected in _zaehlung, _bereinigteUmbrueche and
 * _hochgestufteVersionen feed the licence counters and one summary log entry. After packaging, the
 * source ZIP is archived or deleted and its queue entry is marked as processed. Any failure is
 * logged and rethrown as WarteschlangeException, and the working folder is removed in every case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using System.IO.Compression;
using System.Text;
using Enumerations = Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;

namespace Ralvitix.LogikCS.Konverter;

public partial class DatevGlobal
{
    /// <summary>
    /// <c>true</c>, wenn der ParserParameter unter den (durch beliebige Trenner getrennten)
    /// Tokens das gesuchte enthaelt. Grossschreibung wird ignoriert.
    /// </summary>
    private static bool InnerHatToken(string? parserParameter, string token)
    {
        // A null, empty or whitespace parameter never contains a token.
        if (string.IsNullOrWhiteSpace(parserParameter)) return false;
        // For example, "nurBuchungsstapel; x" splits into "nurBuchungsstapel" and "x". Empty
        // pieces from repeated separators are dropped.
        string[] tokens = parserParameter.Split(new[] { ';', ',', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        return tokens.Any(t => string.Equals(t, token, StringComparison.OrdinalIgnoreCase));
    }

    #region DatevGlobal auspacken/bereinigen/zaehlen/paketieren;

    public void InnerReadFromFile()
    {
        string quellZip = _parser.AktuelleDatei.DateiPfad;
        string? arbeitsVerzeichnis = null;

        try
        {
            if (!File.Exists(quellZip)) throw new FileNotFoundException("Eingangs-ZIP nicht gefunden", quellZip);

            // Arbeitsverzeichnisse (Auspacken + Paketaufbau) liegen unter eigenem,
            // eindeutigem Unterordner des Temp-Verzeichnisses, um parallel
            // laufende Konvertierungen nicht gegenseitig zu stoeren. Der Ordner
            // wird - unabhaengig vom Erfolg - am Ende wieder entfernt.
            string tempRoot = _entities.GlobalConfiguration.SingleOrDefault(x => x.Name == "TempPfad")?.Wert ?? Path.GetTempPath();
            // The temp root comes from the "TempPfad" configuration entry, or from the system temp
            // path if that entry is missing.
            if (!Directory.Exists(tempRoot)) Directory.CreateDirectory(tempRoot);
            // Ten hex characters of a new Guid make the folder name unique per run.
            arbeitsVerzeichnis = Path.Combine(tempRoot, "spezialDatev_" + Guid.NewGuid().ToString("N").Substring(0, 10));
            string eingabe = Path.Combine(arbeitsVerzeichnis, "in");
            string ausgabe = Path.Combine(arbeitsVerzeichnis, "out");
            Directory.CreateDirectory(eingabe);
            Directory.CreateDirectory(ausgabe);

            ZipFile.ExtractToDirectory(quellZip, eingabe);

            // Enthaltene ZIP-Dateien in einen gleichnamigen Ordner auspacken
            // und anschliessend entfernen.
            foreach (string inneresZip in Directory.GetFiles(eingabe, "*.zip", SearchOption.AllDirectories))
            {
                // A nested "a/b.zip" is unpacked into "a/b". GetFiles returns a fixed list taken
                // before this loop, so ZIPs found inside the nested archives are not unpacked
                // again.
                string zielOrdner = Path.Combine(Path.GetDirectoryName(inneresZip)!, Path.GetFileNameWithoutExtension(inneresZip));
                if (!Directory.Exists(zielOrdner)) Directory.CreateDirectory(zielOrdner);
                ZipFile.ExtractToDirectory(inneresZip, zielOrdner);
                File.Delete(inneresZip);
            }

            // CSV-Dateien verarbeiten
            foreach (string csvPfad in Directory.GetFiles(eingabe, "*.csv", SearchOption.AllDirectories))
            {
                string csvName = Path.GetFileName(csvPfad);
                // Breaks inside fields must be removed first. Otherwise the header lookup and the
                // line-based counting below would split one record across several lines.
                string csvInhalt = InnerCleanCsv(csvPfad);
                csvInhalt = InnerNormalisiereExtfHeader(csvName, csvInhalt);
                string formatName = InnerGetFormatNameAusHeader(InnerErsteZeile(csvInhalt));
                int datensaetze = InnerZaehleDatensaetze(csvInhalt);
                bool istBuchungsstapel = string.Equals(formatName, "Buchungsstapel", StringComparison.OrdinalIgnoreCase);
                // Document links are counted only for booking batch files. Every other format
                // records 0.
                int beleglinks = istBuchungsstapel ? InnerZaehleZeilenMitBeleglink(csvInhalt) : 0;

                // When only booking batches are wanted, other formats are still counted and logged
                // but not written to the package.
                bool nichtUebergehen = !_nurBuchungsstapel || istBuchungsstapel;
                string zielName = csvName;
                // Same-named CSVs from different subfolders are renamed "x_1.csv", "x_2.csv" and
                // so on. The check only sees files already written.
                for (int n = 1; File.Exists(Path.Combine(ausgabe, zielName)); n++)
                    zielName = Path.GetFileNameWithoutExtension(csvName) + "_" + n + Path.GetExtension(csvName);
                if (nichtUebergehen) File.WriteAllText(Path.Combine(ausgabe, zielName), csvInhalt, _parser.Encoding);
                // Every CSV is recorded, written or not. The flag marks it as "nicht uebergeben"
                // in the log.
                _zaehlung.Add((csvName, formatName, datensaetze, beleglinks, nichtUebergehen));
            }

            // document.xml unveraendert mitnehmen
            foreach (string dokument in Directory.GetFiles(eingabe, "document.xml", SearchOption.AllDirectories))
            {
                // Overwriting is allowed, so if several document.xml files exist, the last one
                // found is the one packaged.
                File.Copy(dokument, Path.Combine(ausgabe, Path.GetFileName(dokument)), true);
            }

            // Begleitende Bilder/PDF-Belege mitnehmen, damit der Beleglink im
            // ausgelieferten Paket aufloesbar bleibt
            string[] belegEndungen = { ".pdf", ".tif", ".tiff", ".jpg", ".jpeg", ".png" };
            foreach (string belegPfad in Directory.GetFiles(eingabe, "*.*", SearchOption.AllDirectories))
            {
                // Extensions are compared in lower case. For duplicate names, the first copy wins
                // and later ones are ignored.
                if (!belegEndungen.Contains(Path.GetExtension(belegPfad).ToLowerInvariant())) continue;
                string zielPfad = Path.Combine(ausgabe, Path.GetFileName(belegPfad));
                if (!File.Exists(zielPfad)) File.Copy(belegPfad, zielPfad);
            }

            // ZIP-Paket fuer die weitere Verarbeitung erstellen
            string paketName = InnerErzeugePaketName();
            // The package name is stored on the export data as well as used for the target path.
            Daten.ExportPaket.PaketName = paketName;
            string paketPfad = Path.Combine(_parser.WarteschlangenPfade.Fertig, paketName);
            // A leftover package with the same name is deleted first, because CreateFromDirectory
            // fails if the target file already exists.
            if (File.Exists(paketPfad)) File.Delete(paketPfad);
            if (!Directory.Exists(_parser.WarteschlangenPfade.Fertig)) Directory.CreateDirectory(_parser.WarteschlangenPfade.Fertig);
            ZipFile.CreateFromDirectory(ausgabe, paketPfad);

            // The source file is archived or deleted and the queue entry updated before any
            // counters are set.
            InnerNachVerarbeitung(quellZip, paketName);

            // Zaehlwerte je Format
            int buchungsstapelSaetze = _zaehlung.Where(z => string.Equals(z.Format, "Buchungsstapel", StringComparison.OrdinalIgnoreCase)).Sum(z => z.Datensaetze);
            // This sums over all files, but only booking batch entries can hold a non-zero link
            // count.
            int buchungsstapelMitBeleg = _zaehlung.Sum(z => z.MitBeleg);
            int debKredSaetze = _zaehlung.Where(z => string.Equals(z.Format, "Debitoren/Kreditoren", StringComparison.OrdinalIgnoreCase)).Sum(z => z.Datensaetze);
            int kontenbeschriftungsSaetze = _zaehlung.Where(z => string.Equals(z.Format, "Kontenbeschriftungen", StringComparison.OrdinalIgnoreCase)).Sum(z => z.Datensaetze);
            // Records whose format matches none of the three named formats, including an empty
            // format name, are counted here.
            int sonstigeSaetze = _zaehlung.Sum(z => z.Datensaetze) - buchungsstapelSaetze - debKredSaetze - kontenbeschriftungsSaetze;

            if (buchungsstapelSaetze > 0)
            {
                InnerSetCounter(buchungsstapelSaetze, buchungsstapelMitBeleg, Enumerations.LizenzServerZaehlThema.Buchungen_Beleg);
            }
            if (debKredSaetze > 0)
            {
                InnerSetCounter(debKredSaetze, 0, Enumerations.LizenzServerZaehlThema.Konvertierungen);
            }
            if (kontenbeschriftungsSaetze > 0)
            {
                InnerSetCounter(kontenbeschriftungsSaetze, 0, Enumerations.LizenzServerZaehlThema.Regel_greift_nicht);
            }
            if (sonstigeSaetze > 0)
            {
                InnerSetCounter(sonstigeSaetze, 0, Enumerations.LizenzServerZaehlThema.Buchungen_Beleg);
            }

            // This is the total number of field-internal line breaks removed, summed over the
            // per-file-name counts.
            int umbruecheGesamt = _bereinigteUmbrueche.Values.Sum();
            string csvDetail = _zaehlung.Count == 0
                ? "keine CSV-Datei"
                : string.Join(", ", _zaehlung.Select(z => $"{z.Name} [{z.Format}]: {z.Datensaetze}{(z.Uebernommen ? string.Empty : " (nicht uebergeben)")}"));
            string versionen = _hochgestufteVersionen.Count == 0
                ? "keine Versions-Anhebung"
                : string.Join(", ", _hochgestufteVersionen.Select(kv => $"{kv.Key}: {kv.Value}->{DatevProVersion}"));

            int datensaetzeGesamt = _zaehlung.Sum(z => z.Datensaetze);
            InnerLog($"DatevGlobal: {umbruecheGesamt} Zeilenumbrueche in Feldern entfernt; " +
                     $"{datensaetzeGesamt} Datensaetze gezaehlt (Buchungsstapel={buchungsstapelSaetze} davon {buchungsstapelMitBeleg} mit Beleg, " +
                     $"DebKred={debKredSaetze}, Kontenbeschriftungen={kontenbeschriftungsSaetze}, Sonstige={sonstigeSaetze}) " +
                     $"({csvDetail}); Versionen ({versionen}); Beraternummer={_beraterNummer}, Mandantennummer={_mandantenNummer}. " +
                     $"nurBuchungsstapel={_nurBuchungsstapel}. Paket: {paketName}", Enumerations.FehlerArten.Leer);
        }
        catch (Exception ex)
        {
            string exLog = "DatevGlobal Fehler: " + ex.Message + " " + ex.InnerException?.Message + "\n" + ex.StackTrace;
            InnerLog(exLog, Enumerations.FehlerArten.DateiManuellMoeglich);
            // The error is logged first and then rethrown with the same text, so the caller sees
            // the failure.
            throw new Exceptions.WarteschlangeException(exLog);
        }
        finally
        {
            if (arbeitsVerzeichnis != null && Directory.Exists(arbeitsVerzeichnis))
            {
                // Cleanup errors are swallowed, so a failed delete never replaces the result or
                // the original exception.
                try { Directory.Delete(arbeitsVerzeichnis, true); } catch { }
            }
        }
    }

    /// <summary>
    /// Entfernt die eingebetteten Zeilenumbrueche in den Feldern einer
    /// CSV-Datei (Datensaetze bleiben so eine Zeile je Record). Hart eingebettete
    /// \r/\n im Freitext wuerden beim spaeteren Einlesen sonst als neue Datensaetze
    /// fehlinterpretiert. Ein Umbruch wird durch ein Leerzeichen ersetzt, sofern
    /// nicht schon eines davor steht; die Anzahl wird je Datei gemerkt.
    /// </summary>
    private string InnerCleanCsv(string csvPfad)
    {
        // A single pass tracks whether the current character is inside quotes, and only line
        // breaks inside quotes are replaced. For example, "a\r\nb" in quotes becomes "a b", and
        // the count rises by 1.
        string content = File.ReadAllText(csvPfad, _parser.Encoding);
        StringBuilder ausgabe = new(content.Length);
        bool inAnfuehrung = false;
        int umbrueche = 0;
        int i = 0;
        while (i < content.Length)
        {
            char c = content[i];
            if (c == '"')
            {
                // A doubled quote inside a quoted field is an escaped quote. Both characters are
                // kept and the quote state does not change.
                if (inAnfuehrung && i + 1 < content.Length && content[i + 1] == '"')
                {
                    // escapete Anfuehrung im Datensatz beibehalten
                    ausgabe.Append('"');
                    ausgabe.Append('"');
                    i++;
                }
                else
                {
                    // Any other quote opens or closes a field.
                    inAnfuehrung = !inAnfuehrung;
                    ausgabe.Append(c);
                }
            }
            else if (inAnfuehrung && (c == '\r' || c == '\n'))
            {
                // Zeilenumbruch innerhalb eines Felds -> entfernen
                if (c == '\r' && i + 1 < content.Length && content[i + 1] == '\n') i++;
                // A CRLF pair counts as one break. A space is added only if the output does not
                // already end with one, so "a \nb" becomes "a b".
                if (ausgabe.Length > 0 && ausgabe[ausgabe.Length - 1] != ' ') ausgabe.Append(' ');
                umbrueche++;
            }
            else
            {
                ausgabe.Append(c);
            }
            i++;
        }
        // Counts are keyed by file name and summed for the final log.
        _bereinigteUmbrueche[Path.GetFileName(csvPfad)] = umbrueche;
        return ausgabe.ToString();
    }

    /// <summary>
    /// Passt die erste Headerzeile (EXTF) einer CSV-Datei an: die Versionsnummer
    /// im 2. Feld wird bei Bedarf auf <see cref="DatevProVersion"/> angehoben und
    /// im 11./12. Feld werden Berater- und Mandantennummer eingetragen.
    /// </summary>
    private string InnerNormalisiereExtfHeader(string csvName, string csvInhalt)
    {
        if (string.IsNullOrEmpty(csvInhalt)) return csvInhalt;
        int umbruch = csvInhalt.IndexOf('\n');
        int umbruch2 = csvInhalt.IndexOf('\r');
        // The header ends at the first \r or \n, whichever comes first.
        int erster = umbruch < 0 ? umbruch2 : (umbruch2 < 0 ? umbruch : Math.Min(umbruch, umbruch2));
        // Text without any line break is returned unchanged.
        if (erster < 0) return csvInhalt;

        string headerZeile = csvInhalt.Substring(0, erster);
        // The rest keeps its leading line break, so joining restores the original line structure.
        string restInhalt = csvInhalt.Substring(erster);
        // This is a plain split on ';' without quote handling. For example, a header starting
        // "EXTF";700;21;"Buchungsstapel" gives 700 as field index 1.
        string[] felder = headerZeile.Split(';');
        if (felder.Length < 2) return csvInhalt;

        // The version is raised only if it parses as an integer lower than DatevProVersion. The
        // old value is kept for the log.
        if (int.TryParse(felder[1].Trim().Trim('"'), out int versionAlt) && versionAlt < DatevProVersion)
        {
            felder[1] = DatevProVersion.ToString();
            _hochgestufteVersionen[csvName] = versionAlt;
        }
        // Advisor and client numbers go into indexes 10 and 11, but only if the header has that
        // many fields.
        if (felder.Length > 10) felder[10] = _beraterNummer;
        if (felder.Length > 11) felder[11] = _mandantenNummer;

        return string.Join(";", felder) + restInhalt;
    }

    /// <summary>
    /// Erste Headerzeile einer CSV-Datei (bis zum ersten Zeilenumbruch).
    /// </summary>
    private static string InnerErsteZeile(string csvInhalt)
    {
        if (string.IsNullOrEmpty(csvInhalt)) return string.Empty;
        // This returns the text up to the first \r or \n, or the whole text if there is no line
        // break.
        int pos = csvInhalt.IndexOfAny(new[] { '\r', '\n' });
        return pos < 0 ? csvInhalt : csvInhalt.Substring(0, pos);
    }

    /// <summary>
    /// Anzahl der Datensaetze einer CSV-Datei (Headerzeilen 1 + 2 ausgenommen).
    /// </summary>
    private static int InnerZaehleDatensaetze(string csvInhalt)
    {
        string[] zeilen = csvInhalt.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
        if (zeilen.Length < 3) return 0;
        int saetze = 0;
        for (int i = 2; i < zeilen.Length; i++)
            if (!string.IsNullOrWhiteSpace(zeilen[i]))
                saetze++;
        return saetze;
    }

    /// <summary>
    /// Anzahl der Datensaetze einer Buchungsstapel-CSV mit einer Beleglink-Angabe.
    /// </summary>
    internal static int InnerZaehleZeilenMitBeleglink(string csvInhalt)
    {
        string[] zeilen = csvInhalt.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
        if (zeilen.Length < 3) return 0;

        // The document link column is located by name in the column-name line, ignoring case. If
        // that column is missing, the result is 0.
        string[] spaltenNamen = InnerCsvFelderParsen(zeilen[1]);
        int idx = -1;
        for (int i = 0; i < spaltenNamen.Length; i++)
        {
            if (string.Equals(spaltenNamen[i].Trim(), "Beleglink", StringComparison.OrdinalIgnoreCase)) { idx = i; break; }
        }
        if (idx < 0) return 0;

        int anzahl = 0;
        for (int i = 2; i < zeilen.Length; i++)
        {
            if (string.IsNullOrWhiteSpace(zeilen[i])) continue;
            string[] felder = InnerCsvFelderParsen(zeilen[i]);
            // A row counts only if it is long enough to hold the column and
            // ToolsAllgemein.IstBediBeleglink accepts its value.
            if (idx < felder.Length && ToolsAllgemein.IstBediBeleglink(felder[idx])) anzahl++;
        }
        return anzahl;
    }

    /// <summary>
    /// Zerlegt eine CSV-Zeile am Trenner ';' und beachtet dabei Anfuehrungszeichen
    /// sowie verdoppelte Anfuehrungszeichen innerhalb von Feldern.
    /// </summary>
    private static string[] InnerCsvFelderParsen(string zeile)
    {
        List<string> ausgabe = new();
        StringBuilder akt = new();
        bool inAnfuehrung = false;
        // Quote characters that open or close a field are dropped, and a semicolon splits only
        // outside quotes. For example, a;"b;c";"d""e" gives a, b;c and d"e.
        for (int i = 0; i < zeile.Length; i++)
        {
            char c = zeile[i];
            if (inAnfuehrung)
            {
                if (c == '"' && i + 1 < zeile.Length && zeile[i + 1] == '"') { akt.Append('"'); i++; }
                else if (c == '"') inAnfuehrung = false;
                else akt.Append(c);
            }
            else
            {
                if (c == '"') inAnfuehrung = true;
                else if (c == ';') { ausgabe.Add(akt.ToString()); akt.Clear(); }
                else akt.Append(c);
            }
        }
        // The last field is always added, so an empty line gives one empty field and a trailing
        // ';' gives a trailing empty field.
        ausgabe.Add(akt.ToString());
        return ausgabe.ToArray();
    }

    /// <summary>Format-Name (4. Feld der ersten Headerzeile).</summary>
    private static string InnerGetFormatNameAusHeader(string headerZeile)
    {
        if (string.IsNullOrEmpty(headerZeile)) return string.Empty;
        string[] f = headerZeile.Split(';');
        if (f.Length < 4) return string.Empty;
        // For example, "EXTF";700;21;"Buchungsstapel" gives Buchungsstapel. Fewer than four fields
        // gives an empty name.
        return f[3].Trim().Trim('"');
    }

    /// <summary>Paketname mit dem Kundenprefix der hochgeladenen Datei.</summary>
    private string InnerErzeugePaketName()
    {
        string originalsDbName = Path.GetFileNameWithoutExtension(_parser.AktuelleDatei.DateiNameOriginal);
        string kundenNummer = _parser.FirmenKundenKundenNummer ?? string.Empty;
        // The customer number plus "_TP_" is prefixed only when a number exists and the name does
        // not already start with it. For example, "daten" becomes "4711_TP_daten".
        if (!string.IsNullOrEmpty(kundenNummer) && !originalsDbName.StartsWith(kundenNummer))
            originalsDbName = kundenNummer + "_TP_" + originalsDbName;
        // A timestamp in yyyyMMddHHmmss format makes repeated runs produce different package
        // names.
        return $"EXTF_{originalsDbName}_{DateTime.Now:yyyyMMddHHmmss}.zip";
    }

    /// <summary>Verarbeitetdatum/-Flag setzen und die Originaldatei archivieren.</summary>
    private void InnerNachVerarbeitung(string quellPfad, string paketName)
    {
        Warteschlange? file = _entities.Warteschlange.SingleOrDefault(x => x.Id == _parser.AktuelleDatei.Id);
        // Without a queue entry, the source file is neither moved nor deleted.
        if (file == null) return;
        if (_parser.FirmenDatenArchivierung)
        {
            // If the archive already holds a file with this name, a yyyyMMddHHmmss suffix is
            // appended instead of overwriting it.
            string archivName = File.Exists(Path.Combine(_parser.WarteschlangenPfade.Archiv, _parser.AktuelleDatei.DateiNameOriginal))
                ? _parser.AktuelleDatei.DateiNameOriginal + "_" + DateTime.Now.ToString("yyyyMMddHHmmss")
                : _parser.AktuelleDatei.DateiNameOriginal;
            File.Move(quellPfad, Path.Combine(_parser.WarteschlangenPfade.Archiv, archivName));
        }
        else
        {
            File.Delete(quellPfad);
        }
        // Success is judged by the source file being gone. Only then are the queue entry's flags
        // and dates set and saved.
        if (!File.Exists(quellPfad))
        {
            file.verarbeitetDatum = DateTime.Now;
            file.Verarbeitet = true;
            file.Geloescht = DateTime.Now;
            file.DateiNameNachVerarbeitung = paketName;
            _entities.SaveChanges();
        }
        else
        {
            // Otherwise the entry stays unprocessed and a note is added to the protocol.
            Daten.Protokoll.AppendLine("    - Datei \"" + _parser.AktuelleDatei.DateiNameOriginal + "\" konnte nicht entfernt werden");
        }
    }

    #endregion
}
