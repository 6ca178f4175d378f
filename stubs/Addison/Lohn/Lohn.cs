// Stand-in for the ADDISON COM interop (Interop.AddisonLohn.dll, AddisonLohn.Lohn: staff master import) — NOT the real ADDISON.
// Used late-bound (dynamic) by Ralvitix.LogikCS.KlientSoftware.Addison.PersonalImporter and statically by 002 Ralvitix.AddisonToKK.Personal.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using AddisonStub.Daten;

namespace AddisonLohn
{
    /// <summary>Lohn object with DoPersonalImport (ImportPersonalstamm XML, Version 1); AttachMandantenNr/Personal: LohnClass.cs.</summary>
    public partial class Lohn
    {
        private const string Ns = "https://wolterskluwer.com/ImportPersonalstamm";

        /// <summary>
        /// Imports the staff in the XML file into addison.json and appends one PERSONAL record per person to importe.json.
        /// Returns "" on success, otherwise the error lines (one per line).
        /// </summary>
        public string DoPersonalImport(string xmlPfad)
        {
            var fehler = new List<string>();
            XmlDocument xml = new();
            try
            {
                xml.Load(xmlPfad);
            }
            catch (Exception ex)
            {
                return $"Fehler: XML '{xmlPfad}' nicht lesbar: {ex.Message}";
            }

            var nsm = new XmlNamespaceManager(xml.NameTable);
            nsm.AddNamespace("p", Ns);
            var root = xml.SelectSingleNode("/p:ImportPersonalstamm", nsm) as XmlElement;
            if (root == null) return "Fehler: Wurzelelement ImportPersonalstamm fehlt";
            bool ueberschreiben = !string.Equals(root.GetAttribute("Ueberschreiben"), "false", StringComparison.OrdinalIgnoreCase);

            var personen = new List<(long Firma, long PersNr, string AbrMonat, Dictionary<string, string> Felder)>();
            int nr = 0;
            foreach (XmlElement an in root.SelectNodes("p:AN", nsm)!.Cast<XmlElement>())
            {
                nr++;
                var firmaText = an.SelectSingleNode("p:Identifizierung/p:Firma", nsm)?.InnerText?.Trim() ?? "";
                var persText = an.SelectSingleNode("p:Identifizierung/p:PersNummer", nsm)?.InnerText?.Trim() ?? "";
                var monat = an.SelectSingleNode("p:Identifizierung/p:AbrMonat", nsm)?.InnerText?.Trim() ?? "";
                if (!long.TryParse(firmaText, NumberStyles.Integer, CultureInfo.InvariantCulture, out var firma)
                    || !long.TryParse(persText, NumberStyles.Integer, CultureInfo.InvariantCulture, out var persNr) || persNr <= 0)
                {
                    fehler.Add($"Fehler: AN {nr}: Firma '{firmaText}' oder PersNummer '{persText}' ungueltig");
                    continue;
                }
                var felder = new Dictionary<string, string>(StringComparer.Ordinal);
                foreach (XmlElement imp in an.SelectNodes("p:Inhalte/p:Import", nsm)!.Cast<XmlElement>())
                {
                    var name = imp.GetAttribute("Name");
                    if (name.Length > 0) felder[name] = imp.GetAttribute("Value");
                }
                personen.Add((firma, persNr, monat, felder));
            }

            var eintraege = new List<ImportEintrag>();
            var importId = Guid.NewGuid().ToString("N");
            var jetzt = DateTime.Now;
            Datenbestand.Aendern(daten =>
            {
                foreach (var p in personen)
                {
                    var m = daten.Mandanten.FirstOrDefault(x => x.Lohn && (x.LohnFirmenNr ?? x.MandantenNr) == p.Firma);
                    if (m == null)
                    {
                        fehler.Add($"Fehler: Firma {p.Firma} ist in ADDISON Lohn nicht vorhanden (PersNummer {p.PersNr})");
                        continue;
                    }
                    m.Personal ??= new();
                    var vorhanden = m.Personal.FirstOrDefault(x => x.Nummer == p.PersNr);
                    if (vorhanden != null && !ueberschreiben)
                    {
                        fehler.Add($"Fehler: Firma {p.Firma}: Personalnummer {p.PersNr} existiert bereits (Ueberschreiben=false)");
                        continue;
                    }
                    if (vorhanden == null)
                    {
                        vorhanden = new PersonalDaten { Nummer = p.PersNr };
                        m.Personal.Add(vorhanden);
                    }
                    if (p.Felder.TryGetValue("Name", out var name) && name.Length > 0) vorhanden.Name = name;
                    if (p.Felder.TryGetValue("Vorname", out var vorname) && vorname.Length > 0) vorhanden.Vorname = vorname;
                    vorhanden.Felder = new Dictionary<string, string>(p.Felder);

                    var felder = new Dictionary<string, string>
                    {
                        ["Firma"] = p.Firma.ToString(CultureInfo.InvariantCulture),
                        ["PersNummer"] = p.PersNr.ToString(CultureInfo.InvariantCulture),
                        ["AbrMonat"] = p.AbrMonat,
                    };
                    foreach (var kv in p.Felder) felder[kv.Key] = kv.Value;
                    eintraege.Add(new ImportEintrag
                    {
                        ImportId = importId,
                        Zeitpunkt = jetzt,
                        MandantenNr = m.MandantenNr,
                        Art = "PERSONAL",
                        ImportDatei = xmlPfad,
                        Zeilennummer = eintraege.Count + 1,
                        Felder = felder,
                    });
                }
            });
            Datenbestand.ImporteAnhaengen(eintraege);
            return string.Join(Environment.NewLine, fehler);
        }
    }
}
