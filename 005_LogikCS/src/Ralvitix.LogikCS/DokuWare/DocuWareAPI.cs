using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Reflection;

using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

using DocuWare.Platform.ServerClient;
using DocuWare.Services.Http;

using Ralvitix.LogikCS.Tools;
using Ralvitix.LogikCS.Exceptions;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;

namespace Ralvitix.LogikCS.DokuWare
{
    /// <summary>
    /// One instance holds one service connection for its whole life; the finalizer disconnects it,
    /// so the connection stays open as long as the object is reachable.
    /// </summary>
    public class DocuWareAPI
    {
        // -------------------- Variablen --------------------
        public bool isConnected { get; set; } = false;

        // serviceConnection
        private Ralvitix.ModelsCS.WebClientKonfiguration _config;
        /// <summary>
        /// Used directly by the SchemaExtensions calls for document listing, single documents and
        /// workflow tasks, and disconnected by the finalizer.
        /// </summary>
        private DocuWare.Platform.ServerClient.ServiceConnection _serviceConnection;

        // Verbindung
        protected DocuWare.Platform.ServerClient.Organization _organisation;

        /// <summary>
        /// Wird für Logs als Gruppierung vergeben!
        /// </summary>
        private readonly Int64 _logGruppierung = (new Random()).Next(100000);

        /// <summary>
        /// Zwischenspeicher der Index-Feldnamen je Cabinet
        /// </summary>
        private readonly Dictionary<string, List<string>> _cabinetFeldnamenCache = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Guards every read and write of the field-name cache; the schema query itself runs
        /// outside the lock, so two threads asking for the same uncached cabinet may both query the
        /// server, and the later write wins.
        /// </summary>
        private readonly object _cabinetFeldnamenSperre = new object();

        /// <summary>
        /// Reads every config parameter whose name starts with "DocuWare" and picks URL, user,
        /// password and organization from them, while the cabinet name is fixed. A missing
        /// parameter makes .Wert hit null and throw, and a parameter listed twice makes
        /// SingleOrDefault throw, both before any connection attempt.
        /// </summary>
        public DocuWareAPI()
        {
            List<NameWertPaar<string, string>> configWerte = (from x in new Ralvitix.LogikCS.DataBaseLogik.Config().GetAlleParameter() where x.Name.StartsWith("DocuWare") select new NameWertPaar<string, string>(x.Name, x.Wert)).ToList();

            _config = new Ralvitix.ModelsCS.WebClientKonfiguration()
            {
                ServerUrl = new Uri((from x in configWerte where x.Name == "DocuWare_ApiUrl" select x).SingleOrDefault().Wert),
                User = (from x in configWerte where x.Name == "DocuWare_User" select x).SingleOrDefault().Wert,
                Passwort = (from x in configWerte where x.Name == "DocuWare_Passwort" select x).SingleOrDefault().Wert,
                DocuWareSpeichername = "ADDISON",
                AnwendungsName = (from x in configWerte where x.Name == "DocuWare_Organisation" select x).SingleOrDefault().Wert
            };
            // Connects immediately, so constructing the object already contacts the server.
            InnerSetServiceConnection();
        }

        /// <summary>
        /// Takes the settings as given, without the checks the WebClientKonfiguration constructor
        /// performs; archivName becomes the cabinet InnerSendeDatei uploads to.
        /// </summary>
        public DocuWareAPI(Uri uri, string login, string passwort, string archivName, string organisationsName)
        {
            _config = new Ralvitix.ModelsCS.WebClientKonfiguration()
            {
                AnwendungsName = organisationsName,
                DocuWareSpeichername = archivName,
                ServerUrl = uri,
                Passwort = passwort,
                User = login
            };
            InnerSetServiceConnection();
        }

        /// <summary>
        /// Creates the connection and binds the instance to the first organization the server
        /// lists; First throws if that list is empty, and isConnected stays false whenever this
        /// method does not reach its end.
        /// </summary>
        private void InnerSetServiceConnection()
        {
            _serviceConnection = ServiceConnection.Create(_config.ServerUrl, _config.User, _config.Passwort, _config.AnwendungsName);
            if (_serviceConnection != null)
            {
                _organisation = _serviceConnection.Organizations.First();
                isConnected = true;
            }
            else
            {
                throw new DokuWareException("Verbindung konnte nicht hergestellt werden.");
            }
        }

        /// <summary>
        /// Validates URL, user, password and cabinet name before any network call and throws
        /// DokuWareException naming the missing part; the organization name is not checked. The
        /// connection steps repeat those of InnerSetServiceConnection.
        /// </summary>
        public DocuWareAPI(Ralvitix.ModelsCS.WebClientKonfiguration config)
        {
            if (config.ServerUrl == null) throw new DokuWareException("Keine Url zum Server uebergeben");
            // Either an empty user or an empty password rejects the login; the single | evaluates
            // both tests, which has no side effects here.
            if (string.IsNullOrEmpty(config.User) | string.IsNullOrEmpty(config.Passwort)) throw new DokuWareException("Login-Daten sind unvollstaendig");
            if (string.IsNullOrEmpty(config.DocuWareSpeichername)) throw new DokuWareException("Cabinet-Name nicht uebergeben");

            _config = config;

            _serviceConnection = ServiceConnection.Create(_config.ServerUrl, _config.User, _config.Passwort, _config.AnwendungsName);
            if (_serviceConnection != null)
            {
                _organisation = _serviceConnection.Organizations.First();
                isConnected = true;
            }
            else
            {
                throw new DokuWareException("Verbindung konnte nicht hergestellt werden.");
            }
        }


        #region Filecabinets 

        /// <summary>
        /// Returns every cabinet of the organization except baskets, without the retry loop
        /// GetFileCabinet uses, so a failing request reaches the caller directly.
        /// </summary>
        public List<DocuWare.Platform.ServerClient.FileCabinet> GetAlleFileCabinets()
        {
            return _organisation.GetFileCabinetsFromFilecabinetsRelation().FileCabinet
                .Where(x => x.IsBasket == false).ToList();  // Papierkorb nicht mit übergeben!!!
        }

        /// <summary>
        /// Liefert alle Archive eines Cabinets
        /// </summary>
        /// <param name="cabinetName">Name des Cabinets</param>
        /// <returns></returns>
        public List<DocuWare.Platform.ServerClient.DialogInfo> GetArchive(string cabinetName)
        {
            DocuWare.Platform.ServerClient.FileCabinet cabinet = GetFileCabinet(cabinetName);
            if (cabinet == null) return null;
            // The dialog list holds the dialogs defined for the cabinet; GetDokumente picks one of
            // them by display name.
            return cabinet.GetDialogInfosFromSearchesRelation().Dialog;
        }

        /// <summary>
        /// Loads the cabinet list with up to 20 attempts, then returns the single non-basket
        /// cabinet whose name matches exactly and case-sensitively, or null when none matches.
        /// Every exception, including the empty-list one below and a duplicate-name match from
        /// SingleOrDefault, is rethrown as DokuWareException carrying the cabinet name and the
        /// inner message.
        /// </summary>
        public DocuWare.Platform.ServerClient.FileCabinet GetFileCabinet(string FileCabinetName)
        {
            try
            {
                var geladen = false;
                var versuche = 0;
                var erg = new FileCabinets();
                // Retries immediately without any delay; the loop ends on the first successful
                // load or once versuche reaches 20, so 19 failures followed by a success leave
                // versuche at 19.
                do
                {
                    try
                    {
                        erg = _organisation.GetFileCabinetsFromFilecabinetsRelation();
                        geladen = true;
                    }
                    catch (Exception e)
                    {
                        versuche += 1;
                    }
                    
                }
                while (!(geladen | (versuche == 20)));
                // Also reached after 20 failed attempts, in which case erg is still the instance
                // created before the loop.
                if (erg == null || erg.FileCabinet.Count == 0)
                {
                    throw new DokuWareException($"alles ist null. bin {versuche}");
                }
                InnerLog($"Versuche: {versuche}");
                // Null names on either side count as empty strings, so a null FileCabinetName
                // matches a cabinet with a null or empty name.
                return erg.FileCabinet.SingleOrDefault(x => (x.Name ?? "") == (FileCabinetName ?? "") & x.IsBasket == false);
            }
            catch (Exception ex)
            {
                throw new DokuWareException("GetFileCabinet " + FileCabinetName + ": " + ex.Message + " " + ex.InnerException?.Message);
            }
        }

        /// <summary>
        /// Returns null for an unknown cabinet; lookup failures arrive as DokuWareException from
        /// GetFileCabinet.
        /// </summary>
        public string GetFileCabinetId(string FileCabinetName)
        {
            FileCabinet fileCabinet = GetFileCabinet(FileCabinetName);
            if (fileCabinet == null) return null;
            return fileCabinet.Id;
        }

        /// <summary>
        /// Liefert einen Typdefinierten Block an Index-Feldern (?) mit 1 Satz...
        /// </summary>
        /// <param name="cabinetName">Name des Cabinets</param>
        /// <returns></returns>
        public object GetFelderFromCabinet(string cabinetName)
        {
            // GetFileCabinet returns null for an unknown name, so this line throws
            // NullReferenceException in that case. The list entry is re-read through its self
            // relation here, and that result once more on the next line, before its Fields are
            // returned.
            DocuWare.Platform.ServerClient.FileCabinet fileCabinet1 = this.GetFileCabinet(cabinetName).GetFileCabinetFromSelfRelation();
            return fileCabinet1.GetFileCabinetFromSelfRelation().Fields;
        }

        /// <summary>
        /// Liefert die Namen aller Index-Felder eines Cabinets (z. B. BelegId, BelegNummer, ValutaDatum, ...).
        /// </summary>
        /// <param name="cabinetName">Name des Cabinets</param>
        /// <returns>Liste der Index-Feldnamen, oder leere Liste falls Cabinet/Felder nicht ermittelbar.</returns>
        public List<string> GetAlleFeldNamenFromCabinet(string cabinetName)
        {
            // This empty list is the result for an empty name and also the value cached when the
            // schema query fails before adding anything.
            List<string> erg = new List<string>();
            if (string.IsNullOrEmpty(cabinetName)) return erg;

            // A cached list is returned as the same instance, so a caller that modifies the
            // returned list changes what later callers receive.
            lock (_cabinetFeldnamenSperre)
            {
                List<string> gemerkt;
                if (_cabinetFeldnamenCache.TryGetValue(cabinetName, out gemerkt)) return gemerkt;
            }

            try
            {
                object felderObj = GetFelderFromCabinet(cabinetName);
                // The fields arrive typed as object and are walked as a plain IEnumerable; a
                // result that is not enumerable leaves erg empty.
                if (felderObj is System.Collections.IEnumerable felder)
                {
                    // Element-Typ ist abhaengig von der SDK-Version (z. B. FileCabinetField oder FileCabinetFieldBase), daher generisch ueber Reflection lesen.
                    foreach (var feld in felder)
                    {
                        if (feld == null) continue;
                        var tFeld = feld.GetType();

                        // Prefers the DBFieldName property and falls back to Name when that
                        // property is missing or empty; fields with neither are skipped.
                        string name = null;
                        PropertyInfo piDb = tFeld.GetProperty("DBFieldName");
                        if (piDb != null) name = piDb.GetValue(feld) as string;
                        if (string.IsNullOrEmpty(name))
                        {
                            PropertyInfo piName = tFeld.GetProperty("Name");
                            if (piName != null) name = piName.GetValue(feld) as string;
                        }

                        if (!string.IsNullOrEmpty(name)) erg.Add(name);
                    }
                }

                // Removes case-insensitive duplicates, keeping the first spelling seen, then
                // sorts; BELEGID, BelegId, Betrag becomes BELEGID, Betrag.
                erg = erg.Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(x => x).ToList();
            }
            catch (Exception ex)
            {
                // niemals blockieren
                InnerLog("Schema-Abfrage fuer Cabinet \"" + cabinetName + "\" fehlgeschlagen: " + ex.Message, FehlerArten.Fehler);
            }

            // Whatever erg holds now is cached, including an empty or partly filled, unsorted list
            // after a failure, so the same cabinet is not queried again for the life of this
            // instance.
            lock (_cabinetFeldnamenSperre)
            {
                _cabinetFeldnamenCache[cabinetName] = erg;
            }

            return erg;
        }

        /// <summary>
        /// Liefert das vollstaendige Schema eines Cabinets: alle Felder (inkl. Typ/Anzeigename) und je Feld (falls gewuenscht) die Auswahllisten-Werte.
        /// </summary>
        /// <param name="cabinetName">Name des Cabinets</param>
        /// <param name="feldNamenMitWerten">Optionale Feldnamen, deren Auswahllisten-Werte mitgeladen werden sollen.</param>
        /// <param name="maxWerteProFeld">Maximale Anzahl an Werten je Auswahlliste.</param>
        /// <returns>Schema; Auswahllisten ohne Wert/Fehler werden uebersprungen.</returns>
        public Ralvitix.ModelsCS.Docuware.DocuWareCabinetSchema GetCabinetSchema(string cabinetName, IEnumerable<string> feldNamenMitWerten = null, int maxWerteProFeld = 500)
        {
            // An empty cabinet name returns a schema with no fields and no values without
            // contacting the server; an unknown name throws on the lines below.
            var schema = new Ralvitix.ModelsCS.Docuware.DocuWareCabinetSchema { Cabinet = cabinetName };
            if (string.IsNullOrEmpty(cabinetName)) return schema;

            var fileCabinet = GetFileCabinet(cabinetName);
            if (fileCabinet == null) throw new DokuWareException($"Cabinet \"{cabinetName}\" nicht gefunden.");

            // Felder (inkl. DWFieldType als Typ) - wie in GetFelderFromCabinet/GetAlleFeldNamenFromCabinet
            var vollesCabinet = fileCabinet.GetFileCabinetFromSelfRelation();
            // Falls back to the Fields of the list entry when the self relation yields null.
            var felder = vollesCabinet?.Fields ?? fileCabinet.Fields;
            if (felder != null)
            {
                foreach (var feld in felder)
                {
                    if (feld == null) continue;

                    // Uses DBFieldName and falls back to DisplayName; a field with neither is left
                    // out of the schema.
                    string name = string.IsNullOrEmpty(feld.DBFieldName) ? feld.DisplayName : feld.DBFieldName;
                    if (string.IsNullOrEmpty(name)) continue;

                    // Entries are collected first and deduplicated after the loop: for DB names
                    // KONTO and konto only the first-seen entry stays, and the result is then
                    // sorted by name ignoring case.
                    schema.Felder.Add(new Ralvitix.ModelsCS.Docuware.DocuWareCabinetFeld
                    {
                        Name = name,
                        Anzeigename = feld.DisplayName,
                        Typ = feld.DWFieldType.ToString()
                    });
                }
                // doppelte Feldnamen zusammenfassen
                schema.Felder = schema.Felder
                    .GroupBy(f => f.Name, StringComparer.OrdinalIgnoreCase)
                    .Select(g => g.First())
                    .OrderBy(f => f.Name, StringComparer.OrdinalIgnoreCase)
                    .ToList();
            }

            // Auswahllisten-Werte je gewuenschtem Feld (optional)
            var zuLaden = feldNamenMitWerten?.Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => x.Trim()).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            // The requested names are trimmed, blanks dropped and case-insensitive duplicates
            // removed, so " KONTO ", "konto" and "" leave one request for KONTO; a null or
            // all-blank argument skips value loading entirely.
            if (zuLaden != null && zuLaden.Count > 0)
            {
                // ein einziger Dialog reicht, an dem die Auswahllisten abgefragt werden
                DocuWare.Platform.ServerClient.Dialog dialog = null;
                try
                {
                    var dialogInfos = fileCabinet.GetDialogInfosFromSearchesRelation()?.Dialog;
                    // Prefers the first search dialog and otherwise takes the first dialog of any
                    // type; every requested field is then queried through this one dialog.
                    var dialogInfo = dialogInfos?.FirstOrDefault(d => d.Type == DialogTypes.Search) ?? dialogInfos?.FirstOrDefault();
                    dialog = dialogInfo?.GetDialogFromSelfRelation();
                }
                catch (Exception ex)
                {
                    InnerLog("SelectList-Dialog für Cabinet \"" + cabinetName + "\" nicht ermittelbar: " + ex.Message, FehlerArten.Fehler);
                }
                // Every requested field gets an entry in Werte, an empty list when no dialog was
                // found or its select list could not be read.
                foreach (var feldName in zuLaden)
                {
                    var werte = new List<string>();
                    if (dialog != null)
                    {
                        try
                        {
                            // maxWerteProFeld serves as both Count and Limit of the select-list
                            // request, so with the default at most 500 values are asked for per
                            // field.
                            var selectListExpression = new SelectListExpression { FieldName = feldName, Count = maxWerteProFeld, Limit = maxWerteProFeld };
                            var ergebnis = dialog.PostToSelectListRelationForSelectListResult(selectListExpression);
                            if (ergebnis?.Value != null)
                            {
                                // Null entries are dropped, and values differing only in case
                                // collapse to the first one.
                                werte = ergebnis.Value.Where(v => v != null).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                            }
                        }
                        catch (Exception ex)
                        {
                            InnerLog("SelectList für Feld \"" + feldName + "\" (Cabinet \"" + cabinetName + "\") nicht lesbar: " + ex.Message, FehlerArten.Fehler);
                        }
                    }
                    // Keyed by the trimmed name as requested, not by the spelling found in the
                    // schema.
                    schema.Werte[feldName] = werte;
                }
            }

            return schema;
        }

        #endregion


        /// <summary>
        /// Erstellt die Belege/Dokumente aus dem Container (Addison-Import)
        /// </summary>
        /// <param name="Daten">Container mit den Buchungssätzen inkl. Belegnamen</param>
        public bool ErzeugeBelege(ref Container Daten)
        {
            // wenn die Datei aus dem Container nicht existiert, lohnt auch die execute-Methode nicht...
            if (!Daten.DateiInfo.Exists) return false;

            // The customer name feeds the MANDANTENNAME index field; when the container has none,
            // it is looked up by client number with the credentials stored for the user's company
            // and written back into the container. Mandantennummer must parse as int, or int.Parse
            // throws and aborts the whole run.
            if (string.IsNullOrEmpty(Daten.Kundenname))
            {
                Ralvitix.AddisonToKK.Mandanten mandanten = new Ralvitix.AddisonToKK.Mandanten(Daten.Anwender.Firma.StandardProgramm.StandardSoftwareLogin, Daten.Anwender.Firma.StandardProgramm.StandardSoftwarePasswort);
                Daten.Kundenname = mandanten.GetMandant(int.Parse(Daten.DatevHeader.Mandantennummer)).Kurzname;
            }

            // Dictionary für bereits verarbeitete Belege, falls eine pfd-Datei doppelt angegeben wurde...
            Dictionary<string, string> bereitsBearbeiteteBelege = new Dictionary<string, string>();

            foreach (AddisonBuchungssatz satz in Daten.AddisonBuchungssaetze.Where(x => !string.IsNullOrEmpty(x.BelegName)))
            {
                if (bereitsBearbeiteteBelege.ContainsKey(satz.BelegName))
                {
                    satz.BelegName = bereitsBearbeiteteBelege[satz.BelegName];
                    continue;
                }

                // Kept because BelegName is overwritten below, while the dictionary key has to
                // stay the original name.
                string alteDatei = satz.BelegName;
                string quellPdfPfad = System.IO.Path.Combine(Daten.DateiInfo.DirectoryName, satz.BelegName);
                // Rejects names that resolve outside the import folder, such as ..\other\r1.pdf;
                // such bookings lose their document reference and are remembered with an empty
                // value.
                if (!InnerLiegtImOrdner(Daten.DateiInfo.DirectoryName, quellPdfPfad))
                {
                    InnerLog("Beleg " + satz.BelegName + " liegt nicht im Import-Ordner " + Daten.DateiInfo.DirectoryName + ".", FehlerArten.Fehler);
                    satz.BelegName = "";
                    bereitsBearbeiteteBelege.Add(alteDatei, satz.BelegName);
                    continue;
                }

                // Ralvitix-Pfad-Relevanz: im eingebetteten Index-JSON der PDF steht die DWDOCID der DocuWare-Datei.
                // Damit zeigt der Beleg als direkte Verknuepfung (exec://:ADD:<id>) auf die zugehoerige DocuWare-Datei.
                long? dokuWareId = InnerHoleDwDocIdAusEingebettetemJson(quellPdfPfad);
                // An embedded document ID means the PDF is already archived: the booking links to
                // that document, the local file is deleted and nothing is uploaded, yet the import
                // counter still counts it.
                if (dokuWareId != null)
                {
                    satz.BelegName = "exec://:ADD:" + dokuWareId.Value;
                    bereitsBearbeiteteBelege.Add(alteDatei, satz.BelegName);
                    System.IO.File.Delete(quellPdfPfad);
                    Daten.ImportCounterBelege += 1;
                    continue;
                }

                // Exceptions from building the index, or from the file and cabinet checks inside
                // InnerSendeDatei, are not caught in this method, so they end the loop and leave
                // later bookings unprocessed.
                List<DocuWare.Platform.ServerClient.DocumentIndexField> indexFelder = InnerErstelleDocumentIndexFromAddisonBuchungssatz(long.Parse(Daten.DatevHeader.Mandantennummer), Daten.Kundenname, Daten.DateiInfo, satz) ??
                        throw new Exceptions.DokuWareException("Die Felder konnten nicht erstellt werden.");
                // The upload title is the BEZEICHNUNG_BETREFF value set by the index builder;
                // SingleOrDefault relies on that field appearing exactly once.
                var dokuWareDocument = InnerSendeDatei(((string)indexFelder.SingleOrDefault(x => x.FieldName == "BEZEICHNUNG_BETREFF").Item), indexFelder, quellPdfPfad);
                if (dokuWareDocument == null) satz.BelegName = "";
                else satz.BelegName = "exec://:ADD:" + dokuWareDocument.Id;
                bereitsBearbeiteteBelege.Add(alteDatei, satz.BelegName);
                // The source PDF is deleted only after a successful upload; a failed upload keeps
                // the file and empties the reference, and the counter on the next line counts both
                // cases.
                if (dokuWareDocument != null) System.IO.File.Delete(quellPdfPfad);
                Daten.ImportCounterBelege += 1;
            }
            return true;
        }

        /// <summary>
        /// Handles bookings whose DocVerweis names a file relative to UrsprungsPfad. A PDF with an
        /// embedded document ID becomes a link, other files are copied under a new name into the
        /// storage folder and uploaded, and references to no readable file are cleared unless they
        /// start with HTTP. Errors are caught per booking, so one bad booking does not stop the
        /// rest, and the method returns true whenever it finishes.
        /// </summary>
        public bool ErzeugeBelege(string addisonMandantId, ref List<Ralvitix.ModelsCS.GlobalRalvitixApi.Addison.AddisonBuchungssatz> addisonBuchungssaetze, string UrsprungsPfad, string AusgabePfad = null, DokuwareBereiche Bereich = DokuwareBereiche.Buchhaltung)
        {
            if (!string.IsNullOrEmpty(UrsprungsPfad))
            {
                // A trailing separator is added so file names can be appended by plain
                // concatenation below; C:\In becomes C:\In\, and C:\In\ plus r1.pdf gives
                // C:\In\r1.pdf.
                if (!UrsprungsPfad.EndsWith(Path.DirectorySeparatorChar)) UrsprungsPfad += Path.DirectorySeparatorChar;
            }

            if (!string.IsNullOrEmpty(AusgabePfad))
            {
                if (AusgabePfad != null)
                {
                    if (!AusgabePfad.EndsWith(Path.DirectorySeparatorChar)) AusgabePfad += Path.DirectorySeparatorChar;
                }
            }

            string SpeicherPfad;
            // Copies go to AusgabePfad when it is given and otherwise back into UrsprungsPfad.
            if (AusgabePfad != null)
            {
                SpeicherPfad = AusgabePfad;
            }
            else
            {
                SpeicherPfad = UrsprungsPfad;
            }
            
            foreach (Ralvitix.ModelsCS.GlobalRalvitixApi.Addison.AddisonBuchungssatz satz in addisonBuchungssaetze.Where(x => !string.IsNullOrEmpty(x.DocVerweis)))
            {
                try
                {
                    // With no source folder, the reference is used as it stands; otherwise it must
                    // resolve inside UrsprungsPfad, and references escaping it take the same
                    // branch as missing files.
                    System.IO.FileInfo infos = (string.IsNullOrEmpty(UrsprungsPfad) || InnerLiegtImOrdner(UrsprungsPfad, UrsprungsPfad + satz.DocVerweis))
                        ? OrdnerUndDateien.GetFileInfoFromFile(UrsprungsPfad + satz.DocVerweis)
                        : null;
                    if (infos != null)
                    {
                        // Ralvitix-Pfad-Relevanz: DocVerweis zeigt direkt auf die bereits archivierte DocuWare-Datei
                        // (steht im eingebetteten Index-JSON der PDF) -> keine Kopie/Neu-Indexierung noetig.
                        long? dokuWareId = InnerHoleDwDocIdAusEingebettetemJson(infos.FullName);
                        if (dokuWareId != null)
                        {
                            satz.DocVerweis = "exec://:ADD:" + dokuWareId.Value;
                            continue;
                        }

                        // A GUID without hyphens gives a 32-character hexadecimal name, which
                        // keeps copies from colliding in SpeicherPfad; the original extension is
                        // kept.
                        string neuerDateiName = System.Guid.NewGuid().ToString().Replace("-", "");
                        try
                        {
                            // Overwrites any file of that name. If copying fails, the original
                            // file name is kept, and the upload below then reads SpeicherPfad plus
                            // that name, which is the source file itself only when SpeicherPfad
                            // equals UrsprungsPfad.
                            System.IO.File.Copy(infos.FullName, SpeicherPfad + neuerDateiName + infos.Extension, true);
                            satz.DocVerweis = neuerDateiName + infos.Extension;
                        }
                        catch (Exception ex)
                        {
                            satz.DocVerweis = infos.Name;
                        }

                        // Conversions.ToLong parses the client ID string. The index is built from
                        // the file in SpeicherPfad, so after a successful copy DOKUMENTID becomes
                        // the new GUID name and DOKUMENTDATUM the copy's creation time.
                        List<DocuWare.Platform.ServerClient.DocumentIndexField> indexFelder = InnerErstelleDocumentIndexFromAddisonBuchungssatz(Conversions.ToLong(addisonMandantId), satz, SpeicherPfad, Bereich);
                      if (indexFelder == null)
                      {
                            throw new DokuWareException("Die Felder konnten nicht erstellt werden.");
                      }
                        else
                        {
                           // Uploads the file in SpeicherPfad under the name DocVerweis now holds;
                           // a null result clears the reference.
                           var dokuWareDocument = InnerSendeDatei(((string)indexFelder.SingleOrDefault(x => x.FieldName == "BEZEICHNUNG_BETREFF").Item), indexFelder, SpeicherPfad + satz.DocVerweis);
                           if (dokuWareDocument == null)
                           {
                                satz.DocVerweis = string.Empty;
                           }
                           else
                           {
                              satz.DocVerweis = "exec://:ADD:" + neuerDateiName;
                           }

                        }


                        
                    }
                    else
                    {
                        // Web references are left as they are, and any other reference to a
                        // missing or out-of-folder file is cleared; the test trims and upper-cases
                        // first, so a lowercase http after leading spaces also counts.
                        if (satz.DocVerweis.ToUpper().Trim().StartsWith("HTTP")) continue;
                        satz.DocVerweis = string.Empty;
                    }



                }

                catch (Exception ex)
                {
                    // Catches failures of one booking, including those from the index builder and
                    // InnerSendeDatei, so the loop moves on; that booking keeps whatever
                    // DocVerweis it had at that point, such as the new copy name after a
                    // successful copy.
                    InnerLog("Fehler beim Anlegen des Beleges zu " + satz.DocVerweis + ", Mandant: " + addisonMandantId + ", Fehler: " + ex.Message + " " + ex.InnerException?.Message, FehlerArten.Systemfehler);
                }
            }
            return true;
        }

        /// <summary>
        /// Sendet eine Datei incl. DocuWare-Index-Feldern an DocuWare
        /// </summary>
        /// <param name="titel">Titel des zusendenden Objekts</param>
        /// <param name="indexFelder">Liste der DocuWare-Felder</param>
        /// <param name="dateiPfad">Die zu ladende Datei (auch mit Pfad)</param>
        /// <returns>Document, falls erfolgreich (null wenn ein Fehler auftritt)</returns>
        public DocuWare.Platform.ServerClient.Document SendeDatei(string titel, List<Ralvitix.ModelsCS.Docuware.DocuWareIndexFeld> indexFelder, string dateiPfad)
        {
            // Returns null for an empty list instead of the exception InnerSendeDatei would raise;
            // a missing file or an unknown cabinet still throws to the caller.
            if (indexFelder.Count == 0) return null;
            var felder = new List<DocuWare.Platform.ServerClient.DocumentIndexField>();
            foreach (Ralvitix.ModelsCS.Docuware.DocuWareIndexFeld feld in indexFelder) felder.Add(DocuWare.Platform.ServerClient.DocumentIndexField.Create(feld.Name, feld.Wert));

            return InnerSendeDatei(titel, felder, dateiPfad);
        }

        /// <summary>
        /// Sendet eine Datei incl. DocuWare-Index-Feldern an DocuWare
        /// </summary>
        /// <param name="titel">Titel des zusendenden Objekts</param>
        /// <param name="indexFelder">Liste der DocuWare-Felder</param>
        /// <param name="dateiPfad">Die zu ladende Datei (auch mit Pfad)</param>
        /// <returns>true, falls erfolgreich</returns>
        public bool TrySendeDatei(string titel, List<Ralvitix.ModelsCS.Docuware.DocuWareIndexFeld> indexFelder, string dateiPfad)
        {
            // Only a failed upload maps to false; a missing file or a cabinet lookup problem still
            // throws DokuWareException from InnerSendeDatei.
            if (indexFelder.Count == 0) return false;
            var felder = new List<DocuWare.Platform.ServerClient.DocumentIndexField>();
            foreach (Ralvitix.ModelsCS.Docuware.DocuWareIndexFeld feld in indexFelder) felder.Add(DocuWare.Platform.ServerClient.DocumentIndexField.Create(feld.Name, feld.Wert));

            return InnerSendeDatei(titel, felder, dateiPfad) != null;
        }

        /// <summary>
        /// DocuWare Senden einer Datei mit DocuWare-Index-Feldern
        /// </summary>
        /// <param name="titel">Titel der zu ladenden Datei (idR der Name des Dokuments)</param>
        /// <param name="indexFelder">Zu sendende Index-Felder (Liste von DocumentIndexField)</param>
        /// <param name="dateiPfad">Die zu ladende Datei (auch mit Pfad)</param>
        /// <returns>Document, falls erfolgreich (null wenn ein Fehler auftritt)</returns>
        private Document InnerSendeDatei(string titel, List<DocuWare.Platform.ServerClient.DocumentIndexField> indexFelder, string dateiPfad)
        {
            // Missing input throws, while upload failures further down return null, so callers
            // have to handle both outcomes.
            if (indexFelder.Count == 0) throw new DokuWareException("Keine Werte fuer die Indexierung uebergeben (DocuWareAPI-Klasse).");
            if (string.IsNullOrEmpty(dateiPfad)) throw new DokuWareException("Kein Datei-Pfad uebergeben (DocuWareAPI-Klasse).");

            // A null FileInfo from the helper is treated as a nonexistent file.
            FileInfo infos = OrdnerUndDateien.GetFileInfoFromFile(dateiPfad);
            if (infos == null) throw new DokuWareException("Datei " + dateiPfad + " existiert nicht (DocuWareAPI-Klasse).");

            // Documents without a title are named after the target cabinet.
            if (string.IsNullOrEmpty(titel)) titel = _config.DocuWareSpeichername;
            // CreatedAt gets today's date by formatting year/month/day and converting the string
            // back, so its time part is midnight.
            DocuWare.Platform.ServerClient.Document doc = new DocuWare.Platform.ServerClient.Document()
            {
                CreatedAt = Conversions.ToDate(string.Format("{0}/{1}/{2}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day)),
                Fields = indexFelder,
                Title = titel
            };

            DocuWare.Platform.ServerClient.FileCabinet dwCabinet;

            try
            {
                var geladen = false;
                var versuche = 0;
                var erg = new FileCabinets();
                // Same immediate retry as in GetFileCabinet, up to 20 attempts.
                do
                {
                    try
                    {
                        erg = _organisation.GetFileCabinetsFromFilecabinetsRelation();
                        geladen = true;
                    }
                    catch (Exception e)
                    {
                        versuche += 1;
                    }

                }
                while (!(geladen | (versuche == 20)));
                if (erg == null || erg.FileCabinet.Count == 0) throw new DokuWareException($"alles ist null. Datei-Pfad: {dateiPfad}, {geladen}/{versuche}");
                var cabinets = erg.FileCabinet;
                if (cabinets == null) throw new DokuWareException("cabinets ist null. Datei-Pfad: " + dateiPfad);

                // Unlike GetFileCabinet, this takes the first cabinet with the configured name
                // without excluding baskets and without treating null names as empty; the
                // comparison is case-sensitive.
                dwCabinet = cabinets.Where(x => (x.Name == this._config.DocuWareSpeichername)).FirstOrDefault();
                if (dwCabinet == null) throw new DokuWareException("dwCabinet ist null, " + this._config.DocuWareSpeichername + " konnte nicht gefunden werden (DocuWareAPI-Klasse).");
            }
            catch (Exception ex)
            {
                // Every lookup failure, including the DokuWareExceptions thrown just above, is
                // rethrown with its stack trace written into the message.
                string errorMsg = "Fehler in DocuWareAPI.InnerSendeDatei(), Message: " + ex.Message + ", Stack-Trace " + ex.StackTrace + " " + ex.InnerException?.Message;
                throw new DokuWareException(errorMsg);
            }

            try
            {
                // Upload errors do not throw here: they become a null result, which batch callers
                // use to empty the booking's reference and carry on.
                var document = dwCabinet.UploadDocument(doc, infos);
                if (document != null) return document;
                else return null;
            }
            catch (Exception ex)
            {
                InnerLog("Fehler beim Erstellen des DocuWare-Dokuments " + titel + ": " + ex.Message + ", " + ex.InnerException?.Message + "  (DocuWareAPI.InnerSendeDatei()), Datei-Pfad: " + dateiPfad + ".", FehlerArten.Systemfehler);
                return null;
            }
        }

        /// <summary>
        /// Liest aus einer (ggf. von DocuWare heruntergeladenen bzw. archivierten) PDF das eingebettete
        /// Index-JSON und liefert die DocuWare-Dokument-ID (Attribut dwdocid) - oder null.
        /// </summary>
        private Int64? InnerHoleDwDocIdAusEingebettetemJson(string pdfPfad)
        {
            // Only existing files ending in .pdf, in any letter case, are read; anything else
            // yields null without opening the file.
            if (string.IsNullOrEmpty(pdfPfad)) return null;
            if (!File.Exists(pdfPfad)) return null;
            if (!pdfPfad.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase)) return null;

            try
            {
                // The attachment name matches the one GetDocumentFileAsync passes to
                // ReichereDownloadAn, so a PDF downloaded through this class with index JSON is
                // recognised here when it is imported again.
                Ralvitix.ModelsCS.Docuware.DocuWareIndexJson index = Ralvitix.LogikCS.DokuWare.PdfJsonAnreicherung.LeseIndexJsonAusPdf(pdfPfad, "docuware-indexwerte.json");
                if (index == null) return null;
                // IDs of zero or below count as no ID, so an index JSON without a stored document
                // ID does not produce a link.
                if (index.DWDOCID <= 0) return null;
                return index.DWDOCID;
            }
            catch (Exception ex)
            {
                // A read failure is treated like a PDF without an ID, so the caller falls back to
                // uploading the file.
                InnerLog("Konnte eingebettetes Index-JSON aus " + pdfPfad + " nicht lesen: " + ex.Message, FehlerArten.Fehler);
                return null;
            }
        }

        /// <summary>
        /// Liefert die DocuWare-Feldliste für  eine Datei
        /// </summary>
        /// <param name="addMandantId">Datev-Mandanten-Nr.</param>
        /// <param name="satz">Der Buchungssatz zur Datei</param>
        /// <param name="SpeicherPfad">Pfad zur Datei</param>
        /// <returns>Liste der Felder...</returns>
        private List<DocuWare.Platform.ServerClient.DocumentIndexField> InnerErstelleDocumentIndexFromAddisonBuchungssatz(Int64 addMandantId, Ralvitix.ModelsCS.GlobalRalvitixApi.Addison.AddisonBuchungssatz satz, string SpeicherPfad, DokuwareBereiche bereich = DokuwareBereiche.Buchhaltung)
        {
            // The client record and the clerk name are fetched outside the try block, so their
            // failures propagate unwrapped, while errors while building the field values below are
            // rethrown as DokuWareException.
            Addison.Mandanten mandanten = new Addison.Mandanten();
            var mandant = mandanten.GetMandant((int)addMandantId);
            // The clerk name comes from a config parameter and is upper-cased before it fills
            // SACHBEARBEITER.
            string sachbearbeiter = new LogikCS.DataBaseLogik.Config().GetConfigParameter("AddisonUser").Wert.ToUpper();

            // Points at the file in SpeicherPfad that will be uploaded; DOKUMENTDATUM and
            // DOKUMENTID come from it, and a null result ends in the catch below.
            FileInfo infos = OrdnerUndDateien.GetFileInfoFromFile(SpeicherPfad + satz.DocVerweis);
            try
            {
                // alle möglichen DocuWare-Felder, auch eventuell nicht benötigte...
                var felder = new List<DocuWare.Platform.ServerClient.DocumentIndexField>();
                felder.Add(DocumentIndexField.Create("BEARBEITUNGSSTATUS", Bearbeitungsstatus.Kontiert.ToString()));
                // DateTime.Parse uses the current culture, so satz.Datum must be in a format that
                // culture accepts; the parsed local time is converted to UTC.
                felder.Add(DocumentIndexField.Create("BELEGDATUM", DateTime.Parse(satz.Datum).ToUniversalTime()));
                felder.Add(DocumentIndexField.Create("BELEGNUMMER2", satz.Beleg2));
                felder.Add(DocumentIndexField.Create("BEREICH", bereich.ToString()));
                felder.Add(DocumentIndexField.Create("BETRAG", satz.Betrag));
                felder.Add(DocumentIndexField.Create("BEZEICHNUNG_BETREFF", "Beleg-Import"));
                felder.Add(DocumentIndexField.Create("DATEINAME", satz.DocVerweis));
                felder.Add(DocumentIndexField.Create("DOKUMENTDATUM", infos.CreationTime.ToUniversalTime()));
                felder.Add(DocumentIndexField.Create("GEGENKONTO", satz.Haben));
                felder.Add(DocumentIndexField.Create("HANDAKTE", JaNein.Nein.ToString()));
                // JAHR is the four-digit year of the same parsed date, taken before any UTC
                // conversion.
                felder.Add(DocumentIndexField.Create("JAHR", DateTime.Parse(satz.Datum).ToString("yyyy")));
                felder.Add(DocumentIndexField.Create("KONTO", satz.Soll));
                felder.Add(DocumentIndexField.Create("KOST", satz.Kost1));
                felder.Add(DocumentIndexField.Create("KOST2", satz.Kost2));
                felder.Add(DocumentIndexField.Create("MANDANTENNAME", mandant.m_Kurzname));
                felder.Add(DocumentIndexField.Create("MANDANTENNUMMER", mandant.m_MandantenNr));
                felder.Add(DocumentIndexField.Create("NOTIZ", satz.Buchungstext));
                felder.Add(DocumentIndexField.Create("PERIODE", string.Empty)); // Liegt auch nicht vor!!!
                felder.Add(DocumentIndexField.Create("PERIODE_BIS", string.Empty)); // Liegt auch nicht vor!!!
                felder.Add(DocumentIndexField.Create("SACHBEARBEITER", sachbearbeiter));
                felder.Add(DocumentIndexField.Create("USTID", satz.UStID));
                felder.Add(DocumentIndexField.Create("WEITERE_NOTIZ", satz.Beleg1));
                felder.Add(DocumentIndexField.Create("GEGENKONTONAME", string.Empty));
                felder.Add(DocumentIndexField.Create("KONTONAME", string.Empty));
                // DOKUMENTID is the file name up to its first dot, so 3f2a9c.pdf gives 3f2a9c and
                // a.b.pdf gives a.
                felder.Add(DocumentIndexField.Create("DOKUMENTID", infos.Name.Split('.').First()));
                
                return felder;
            }
            catch (Exception ex)
            {
                throw new DokuWareException("Irgendwas ist passiert in InnerErstelleDocumentIndexFromAddisonBuchungssatz(): " + ex.Message + " " + ex.InnerException?.Message + " (DocuWareAPI-Klasse).");
            }
        }

        /// <summary>
        /// Counterpart of the overload above for the container-based import: the client name comes
        /// in as a parameter, SACHBEARBEITER stays empty and an extra KONTONAME1 field is sent. Its
        /// fixed BEZEICHNUNG_BETREFF text becomes the upload title in ErzeugeBelege.
        /// </summary>
        private List<DocuWare.Platform.ServerClient.DocumentIndexField> InnerErstelleDocumentIndexFromAddisonBuchungssatz(Int64 addMandantId, string addMandantName, FileInfo dateiInfo, Ralvitix.ModelsCS.GlobalRalvitixApi.Addison.AddisonBuchungssatz satz, DokuwareBereiche bereich = DokuwareBereiche.Buchhaltung)
        {
            try
            {
                // alle möglichen DocuWare-Felder, auch eventuell nicht benötigte...
                List<DocuWare.Platform.ServerClient.DocumentIndexField> felder = new List<DocuWare.Platform.ServerClient.DocumentIndexField>();
                felder.Add(DocumentIndexField.Create("BEARBEITUNGSSTATUS", Bearbeitungsstatus.Kontiert.ToString()));
                // BelegDatum is parsed with the current culture and converted to UTC; a value that
                // does not parse ends in the DokuWareException below, which ErzeugeBelege does not
                // catch.
                felder.Add(DocumentIndexField.Create("BELEGDATUM", DateTime.Parse(satz.BelegDatum).ToUniversalTime()));
                felder.Add(DocumentIndexField.Create("BELEGNUMMER2", satz.Beleg2));
                felder.Add(DocumentIndexField.Create("BEREICH", bereich.ToString()));
                felder.Add(DocumentIndexField.Create("BETRAG", satz.Betrag));
                felder.Add(DocumentIndexField.Create("BEZEICHNUNG_BETREFF", "Kalkül IT Import-Service"));
                felder.Add(DocumentIndexField.Create("DATEINAME", satz.BelegName));
                // dateiInfo is the container's own file passed in by ErzeugeBelege, so
                // DOKUMENTDATUM and DOKUMENTID here describe that file.
                felder.Add(DocumentIndexField.Create("DOKUMENTDATUM", dateiInfo.CreationTime.ToUniversalTime()));
                felder.Add(DocumentIndexField.Create("GEGENKONTO", satz.HabenKonto));
                felder.Add(DocumentIndexField.Create("HANDAKTE", JaNein.Nein.ToString()));
                felder.Add(DocumentIndexField.Create("JAHR", DateTime.Parse(satz.BelegDatum).ToString("yyyy")));
                felder.Add(DocumentIndexField.Create("KONTO", satz.SollKonto));
                felder.Add(DocumentIndexField.Create("KOST", satz.Kosten1));
                felder.Add(DocumentIndexField.Create("KOST2", satz.Kosten2));
                felder.Add(DocumentIndexField.Create("MANDANTENNAME", addMandantName));
                felder.Add(DocumentIndexField.Create("MANDANTENNUMMER", addMandantId.ToString()));
                felder.Add(DocumentIndexField.Create("NOTIZ", satz.Buchungstext));
                felder.Add(DocumentIndexField.Create("PERIODE", string.Empty)); // Liegt nicht vor!!!
                felder.Add(DocumentIndexField.Create("PERIODE_BIS", string.Empty)); // Liegt nicht vor!!!
                felder.Add(DocumentIndexField.Create("SACHBEARBEITER", string.Empty));
                felder.Add(DocumentIndexField.Create("USTID", satz.UmsatzSteuerId));
                felder.Add(DocumentIndexField.Create("WEITERE_NOTIZ", satz.Beleg1));
                felder.Add(DocumentIndexField.Create("GEGENKONTONAME", string.Empty));
                felder.Add(DocumentIndexField.Create("KONTONAME", string.Empty));
                felder.Add(DocumentIndexField.Create("KONTONAME1", string.Empty));
                felder.Add(DocumentIndexField.Create("DOKUMENTID", dateiInfo.Name.Split('.').First()));
                return felder;
            }
            catch (Exception ex)
            {
                throw new DokuWareException("Irgendwas ist passiert in InnerErstelleDocumentIndexFromAddisonBuchungssatz(): " + ex.Message + " " + ex.InnerException?.Message + " (DocuWareAPI-Klasse).");
            }
        }

        /// <summary>
        /// Fetches the cabinet's documents synchronously in pages of up to count entries, 10000 by
        /// default, and follows every next-page link. It prints one line per document to the
        /// console and returns them all in page order.
        /// </summary>
        public List<DocuWare.Platform.ServerClient.Document> ListAllDocuments(string fileCabinetId, Nullable<int> count = 10000)
        {
            // Blocking on .Result holds the calling thread until the request finishes; the null
            // arguments leave the other query options unset.
            DocuWare.Platform.ServerClient.DocumentsQueryResult queryResult = SchemaExtensions.GetFromDocumentsForDocumentsQueryResultAsync(this._serviceConnection, fileCabinetId, (string)null, (string[])null, (string[])null, new Nullable<int>(), new Nullable<int>(), count, (string)null, new Nullable<bool>(), (string)null, new Nullable<bool>(), new Nullable<bool>()).Result;
            List<DocuWare.Platform.ServerClient.Document> documents = new List<DocuWare.Platform.ServerClient.Document>();
            GetAllDocuments(queryResult, documents);
            foreach (DocuWare.Platform.ServerClient.Document document in documents)
                Console.WriteLine("Document {0} Title {1} created at {2}", document.Id, document.Title, document.CreatedAt);
            return documents;
        }

        private void GetAllDocuments(DocuWare.Platform.ServerClient.DocumentsQueryResult queryResult, List<DocuWare.Platform.ServerClient.Document> documents)
        {
            // Recursion depth equals the number of pages; each page's items are appended before
            // the next page is requested.
            documents.AddRange(queryResult.Items);
            if (queryResult.NextRelationLink != null)
                this.GetAllDocuments(queryResult.GetDocumentsQueryResultFromNextRelationAsync().Result, documents);
        }

        public DocuWare.Platform.ServerClient.Document GetDocument(int documentId, string fileCabinetId)
        {
            // Blocks on the async call; the response object is returned through its implicit
            // conversion to Document.
            DeserializedHttpResponse<DocuWare.Platform.ServerClient.Document> response = SchemaExtensions.GetFromDocumentForDocumentAsync(this._serviceConnection, documentId, fileCabinetId).Result;
            return response;
        }

        /// <summary>
        /// Finds the cabinet, then the dialog whose display name equals archivName with null
        /// treated as empty, and builds one condition per search parameter, combined by operation
        /// (And by default). Returns null when the cabinet, the dialog or its details are missing,
        /// and duplicate dialog names make SingleOrDefault throw.
        /// </summary>
        public List<DocuWare.Platform.ServerClient.Document> GetDokumente(string cabinetName, string archivName, List<Ralvitix.ModelsCS.Docuware.DocuWareIndexFeld> suchParameter, DialogExpressionOperation operation = DialogExpressionOperation.And)
        {
            DocuWare.Platform.ServerClient.FileCabinet fileCabinet = GetFileCabinet(cabinetName);
            if (fileCabinet == null) return null;

            // GetArchive repeats the cabinet lookup, so each call loads the cabinet list twice.
            DocuWare.Platform.ServerClient.DialogInfo archivSetup = GetArchive(cabinetName).SingleOrDefault(x => (x.DisplayName ?? "") == (archivName ?? ""));
            if (archivSetup == null) return null;

            DocuWare.Platform.ServerClient.Dialog dialog = archivSetup.GetDialogFromSelfRelation();
            if (dialog == null) return null;

            List<DialogExpressionCondition> parameter = new List<DialogExpressionCondition>();
            suchParameter.ForEach(x => parameter.Add(DialogExpressionCondition.Create(x.Name, x.Wert)));

            DialogExpression exp = new DialogExpression { Operation = operation, Condition = parameter };

            return dialog.GetDocumentsResult(exp).Items;
        }

        /// <summary>
        /// Same dialog lookup as the overload above, but the whole condition is a single query
        /// string passed as CompleteCondition.
        /// </summary>
        public List<DocuWare.Platform.ServerClient.Document> GetDokumente(string cabinetName, string archivName, string sqlQuery)
        {
            DocuWare.Platform.ServerClient.FileCabinet fileCabinet = GetFileCabinet(cabinetName);
            if (fileCabinet == null) return null;

            DocuWare.Platform.ServerClient.DialogInfo archivSetup = GetArchive(cabinetName).SingleOrDefault(x => (x.DisplayName ?? "") == (archivName ?? ""));
            if (archivSetup == null) return null;

            DocuWare.Platform.ServerClient.Dialog dialog = archivSetup.GetDialogFromSelfRelation();
            if (dialog == null) return null;

            sqlQuery.Replace("or", "OR").Replace("and", "AND").Replace("like", "LIKE").Replace("not", "NOT");

            DocuWare.Platform.ServerClient.DialogExpression exp = new DocuWare.Platform.ServerClient.DialogExpression { CompleteCondition = sqlQuery };

            return dialog.GetDocumentsResult(exp).Items;
        }

        /// <summary>
        /// Sends all given values in one request to the document's fields relation and reports
        /// success when the answer contains at least one field. A null document or an empty list
        /// throws DokuWareException before any request.
        /// </summary>
        public bool UpdateDokumentIndexListe(DocuWare.Platform.ServerClient.Document dokument, List<Ralvitix.ModelsCS.Docuware.DocuWareIndexFeld> listeNeueWerte)
        {
            if (dokument == null) throw new DokuWareException("Kein Dokument uebergeben");
            if (listeNeueWerte.Count == 0) throw new DokuWareException("Keine neuen Werte uebergeben");

            var docuWareFelder = new DocumentIndexFields { Field = new List<DocuWare.Platform.ServerClient.DocumentIndexField>() };
            listeNeueWerte.ForEach(x => docuWareFelder.Field.Add(DocuWare.Platform.ServerClient.DocumentIndexField.Create(x.Name, x.Wert)));

            return (dokument.PutToFieldsRelationForDocumentIndexFields(docuWareFelder).Field.Count > 0);
        }


        /// <summary>
        /// Downloads the document as PDF, keeping stamps and annotations when asked, and by default
        /// embeds all index values as a JSON attachment; failures of that enrichment are swallowed,
        /// so the caller still gets the plain PDF.
        /// </summary>
        public async System.Threading.Tasks.Task<Ralvitix.ModelsCS.Docuware.FileDownloadResult> GetDocumentFileAsync(DocuWare.Platform.ServerClient.Document dokument, bool mitStempelnUndAnmerkungen = false, bool mitIndexJson = true)
        {
            if (dokument == null) throw new DokuWareException("Kein Dokument uebergeben");

            // Index-Felder + Anreicherung aller DocuWare-(Index)Felder im PDF-JSON benoetigen die vollstaendigen Dokumenten-Details
            if (mitIndexJson || string.IsNullOrEmpty(dokument.FileDownloadRelationLink))
            {
                // Reloads the document when its index values are needed for the JSON or when the
                // download link is missing; a plain download of a fully loaded document skips this
                // request.
                dokument = await dokument.GetDocumentFromSelfRelationAsync();
            }

            DocuWare.Platform.ServerClient.FileDownload fileDownload = new DocuWare.Platform.ServerClient.FileDownload { TargetFileType = DocuWare.Platform.ServerClient.FileDownloadType.PDF, KeepAnnotations = mitStempelnUndAnmerkungen };
            DocuWare.Services.Http.DeserializedHttpResponse<System.IO.Stream> downloadResponse = await dokument.PostToFileDownloadRelationForStreamAsync(fileDownload);

            var contentHeaders = downloadResponse.ContentHeaders;
            // The response stream is handed on as the result's Stream, so the caller has to read
            // and dispose it.
            Ralvitix.ModelsCS.Docuware.FileDownloadResult result = new Ralvitix.ModelsCS.Docuware.FileDownloadResult { Stream = downloadResponse.Content, ContentLength = contentHeaders.ContentLength, ContentType = contentHeaders.ContentType.MediaType };
            // Quotes are stripped, so "r1.pdf" becomes r1.pdf; when there is no plain file name,
            // the extended FileNameStar value is used instead.
            if (downloadResponse.ContentHeaders.ContentDisposition.FileName != null)
            {
                result.FileName = downloadResponse.ContentHeaders.ContentDisposition.FileName.Replace("\"", "");
            }
            else
            {
                result.FileName = downloadResponse.ContentHeaders.ContentDisposition.FileNameStar.Replace("\"", "");
            }

            if (mitIndexJson)
            {
                try
                {
                    // Quelle: DocuWare-Speichername (Cabinet)
                    string quelle = string.Empty;
                    // The configured cabinet is used as the source label and schema source, not
                    // the cabinet the document was loaded from.
                    if (_config != null && !string.IsNullOrEmpty(_config.DocuWareSpeichername)) quelle = _config.DocuWareSpeichername;

                    // Alle moeglichen DocuWare-Felder aus dem Cabinet-Schema
                    List<string> alleFeldnamen = null;
                    // The field-name list comes from the per-instance cache, so only the first
                    // download for a cabinet pays for the schema query.
                    if (!string.IsNullOrEmpty(quelle)) alleFeldnamen = GetAlleFeldNamenFromCabinet(quelle);

                    // Alle DocuWare-(Index)Felder im PDF als JSON ablegen
                    result = Ralvitix.LogikCS.DokuWare.PdfJsonAnreicherung.ReichereDownloadAn(result, dokument, quelle, alleFeldnamen, "docuware-indexwerte.json");
                }
                catch (Exception ex)
                {
                    // Anreicherung ist optional - Fehler nie den Download blockieren lassen
                    InnerLog("PDF-Anreicherung mit Indexwerten fehlgeschlagen: " + ex.Message, FehlerArten.Fehler);
                }
            }

            return result;
        }

        /// <summary>
        /// Liefert ein ZIP-File mit dem gefragten DocuWare-Dokument
        /// </summary>
        /// <param name="dokument">Ein DocuWare.Platform.ServerClient.Dokument</param>
        /// <param name="mitStempelnUndAnmerkungen">true: die Standards aus DocuWare (z. B. Stempel in der Datei) werden angewendet</param>
        /// <returns>Die Datei als Ralvitix.ModelsCS.Docuware.FileDownloadResult</returns>
        public async System.Threading.Tasks.Task<Ralvitix.ModelsCS.Docuware.FileDownloadResult> GetZipDocumentFileAsync(DocuWare.Platform.ServerClient.Document dokument, bool mitStempelnUndAnmerkungen = false)
        {
            if (dokument == null) throw new DokuWareException("Kein Dokument uebergeben");

            // The next call gets a new document of the document since we don't know if the dokument contains a FileDownloadLink
            if (string.IsNullOrEmpty(dokument.FileDownloadRelationLink))
            {
                // Reloads only when the download link is missing, since the ZIP download needs no
                // index values.
                dokument = await dokument.GetDocumentFromSelfRelationAsync();
            }

            // Requests ZIP format, keeping annotations on request; headers and file name are read
            // the same way as for the PDF download.
            DocuWare.Platform.ServerClient.FileDownload fileDownload = new FileDownload { TargetFileType = FileDownloadType.Zip, KeepAnnotations = mitStempelnUndAnmerkungen };
            DeserializedHttpResponse<Stream> downloadResponse = await dokument.PostToFileDownloadRelationForStreamAsync(fileDownload);

            HttpContentHeaders contentHeaders = downloadResponse.ContentHeaders;
            Ralvitix.ModelsCS.Docuware.FileDownloadResult result = new Ralvitix.ModelsCS.Docuware.FileDownloadResult { Stream = downloadResponse.Content, ContentLength = contentHeaders.ContentLength, ContentType = contentHeaders.ContentType.MediaType };
            if (downloadResponse.ContentHeaders.ContentDisposition.FileName != null)
            {
                result.FileName = downloadResponse.ContentHeaders.ContentDisposition.FileName.Replace("\"", "");
            }
            else
            {
                result.FileName = downloadResponse.ContentHeaders.ContentDisposition.FileNameStar.Replace("\"", "");
            }
            return result;
        }



        /// <summary>
        /// Reads a workflow task synchronously and returns its document ID as int, or null when the
        /// task is missing, has no document fields or its ID does not convert.
        /// </summary>
        public Nullable<int> GetWorkflowTaskDocId(string workflowId, string instanceId, string taskId)
        {
            var workFlow = SchemaExtensions.GetFromWorkflowTaskForWorkflowTaskAsync(this._serviceConnection, workflowId, instanceId, taskId, new Nullable<bool>(false), new Nullable<bool>(false)).Result;

            var workFlowTask = workFlow?.Content;
            if (workFlowTask == null || !workFlowTask.HasDocumentFields) return null;

            try
            {
                // Convert.ToInt32 throws for non-numeric or out-of-range values, such as anything
                // above 2147483647, and the catch turns that into null.
                return Convert.ToInt32(workFlowTask.DocId);
            }
            catch
            {
                return null;
            }
        }

        private void InnerLog(string text, FehlerArten thema = FehlerArten.Fehler)
        {
        }

        /// <summary>
        /// Prueft, ob ein Pfad innerhalb des angegebenen Ordners liegt.
        /// </summary>
        private static bool InnerLiegtImOrdner(string basisOrdner, string pfad)
        {
            // Both paths are normalised with GetFullPath, which resolves .. segments, so
            // C:\Import\..\x.pdf becomes C:\x.pdf and fails the check against C:\Import.
            string basis = Path.GetFullPath(basisOrdner);
            // The added separator keeps sibling folders out: without it, C:\Import2\a.pdf would
            // start with C:\Import and pass.
            if (!basis.EndsWith(Path.DirectorySeparatorChar.ToString())) basis += Path.DirectorySeparatorChar;
            string voll = Path.GetFullPath(pfad);
            // Case is ignored in the comparison, and relative paths are resolved against the
            // current working directory.
            return voll.StartsWith(basis, StringComparison.OrdinalIgnoreCase);
        }

        ~DocuWareAPI()
        {
            // Runs on the finalizer thread at an unspecified time after the object becomes
            // unreachable; the null check covers constructors that threw before the connection
            // existed.
            _serviceConnection?.Disconnect();
        }
    }
}
