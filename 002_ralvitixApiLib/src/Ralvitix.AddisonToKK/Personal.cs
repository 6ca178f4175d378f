/*
 * Reads and writes employee master data through the AddisonLohn library, keyed by a client number.
 * GetNaechsteFreiePersonalNummer and GetPersonen run their library calls in a lambda passed to
 * ThreadHelper.RunInSTAThread. The lambda fills a list declared outside it, which is read once the
 * call returns. GetPersonen maps each employee through InnerSetPersonalDaten, which adds address
 * fields, the pay movements of the latest month that has pay data, and the exit date.
 * GetPersonToXml turns an import model into an ImportPersonalstamm XML document via reflection,
 * and SetPerson hands an XML file path to the library's import.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;
using Ralvitix.AddisonToKK.Logik;
using AddisonLohn;

namespace Ralvitix.AddisonToKK
{
    public class Personal : AddisonBaseConnect
    {
        public Personal(string addUser,string addPasswort) : base(addUser,addPasswort){}

        /// <summary>
        /// Returns the highest existing Nummer plus one, or 1 when no employees exist; numbers 3, 7
        /// and 5 give 8, so gaps are never reused.
        /// </summary>
        public int GetNaechsteFreiePersonalNummer(int addisonId)
        {
            var personalNummern = new List<int>();
            ThreadHelper.RunInSTAThread(() =>
            {
                // Looks addisonId up in the inherited _addisonConnect and throws if that yields
                // null; the project is then attached by the found client's m_MandantenNr, not by
                // addisonId itself.
                var mandant = _addisonConnect[addisonId] ??
                              throw new Exception(string.Format("Mandant {0} konnte nicht gefunden werden in {1}.",
                                  addisonId, GetType().FullName));
                var lohnProjekt = new AddisonLohn.Lohn();
                lohnProjekt.AttachMandantenNr(mandant.m_MandantenNr);
                if (lohnProjekt == null)
                    throw new Exception(string.Format(
                        "Lohn-Projekt konnte nicht fuer Mandant {0} geladen werden in {1}", addisonId,
                        GetType().FullName));
                // Only a null collection throws here; an empty one passes and leads to the result
                // 1.
                if (lohnProjekt.Personal == null)
                    throw new Exception(string.Format("Keine Mitarbeiter vorhanden fuer {0} in {1} ", addisonId,
                        GetType().FullName));
                foreach (AddisonLohn.Personal person in lohnProjekt.Personal)
                    personalNummern.Add(person.Nummer);
            });
            return personalNummern.Count == 0 ? 1 : personalNummern.Max() + 1;
        }

        /// <summary>
        /// Add or Update Stammdaten
        /// </summary>
        /// <param name="xmlPath">Datei muss im Addison-Ordner liegen</param>
        /// <returns>ErrorLog</returns>
        public string SetPerson(string xmlPath)
        {
            // Only the file's existence is checked; the string returned by DoPersonalImport is
            // passed back unchanged.
            var xmlInfo = new FileInfo(xmlPath);
            if(!xmlInfo.Exists)
                throw new AddisonToKkException(GetType().FullName + ": Xml-Datei " + xmlInfo.Name + " existiert nicht.");
            AddisonLohn.Lohn lohnProjekt = new AddisonLohn.Lohn();
            
            return lohnProjekt.DoPersonalImport(xmlPath);
        }

        public XmlDocument GetPersonToXml(Models.PersonalImport person)
        {
            // A null model or an empty Container throws; a null Container itself would fail with a
            // NullReferenceException instead.
            if(person == null || person.Container.Count == 0)
                throw new AddisonToKkException("Keine Mitarbeiter uebergeben in " + GetType().FullName);
            var xmlDoc = new XmlDocument();
            XmlDeclaration xmlDec = xmlDoc.CreateXmlDeclaration("1.0", "ISO-8859-1", null);
            xmlDoc.AppendChild(xmlDec);
            // Children are created with the root's NamespaceURI, so they share its default
            // namespace and serialize without prefixes.
            XmlElement headerNode = xmlDoc.CreateElement("ImportPersonalstamm", "https://wolterskluwer.com/ImportPersonalstamm");
            headerNode.SetAttribute("Version", "1");
            headerNode.SetAttribute("xmlns", "https://wolterskluwer.com/ImportPersonalstamm");
            headerNode.SetAttribute("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");

            foreach (var cont in person.Container)
            {
                XmlElement personNode = xmlDoc.CreateElement("AN", headerNode.NamespaceURI);
                XmlElement identNode = xmlDoc.CreateElement("Identifizierung", headerNode.NamespaceURI);
                
                XmlElement firmaNode = xmlDoc.CreateElement("Firma", headerNode.NamespaceURI);
                firmaNode.InnerText = cont.MandantPerson.Firma.ToString();
                identNode.AppendChild(firmaNode);

                XmlElement persnrNode = xmlDoc.CreateElement("PersNummer", headerNode.NamespaceURI);
                persnrNode.InnerText = cont.MandantPerson.PersonId.ToString();
                identNode.AppendChild(persnrNode);

                XmlElement abrmonNode = xmlDoc.CreateElement("AbrMonat", headerNode.NamespaceURI);
                // Written as four-digit year, dot, two-digit month.
                abrmonNode.InnerText = cont.MandantPerson.AbrechnungsMonat.ToString("yyyy.MM");
                identNode.AppendChild(abrmonNode);

                XmlElement importNodesNode = xmlDoc.CreateElement("Inhalte", headerNode.NamespaceURI);
                // Every public property yields one Import element, null ones included with an
                // empty Value; GetProperties does not guarantee a fixed order.
                foreach (PropertyInfo propInfo in cont.Person.GetType().GetProperties())
                {
                    string val = string.Empty;
                    object obj = propInfo.GetValue(cont.Person,null);
                    if (obj == null)
                        val = String.Empty;
                    else
                    {
                        // Enums are written as their integer value, except the type named
                        // LaenderkennzeichenDeUeV, which uses the member name; the (int) unboxing
                        // only succeeds for enums whose underlying type is int.
                        if (propInfo.PropertyType.BaseType.Name == "Enum")
                        {
                            if (propInfo.PropertyType.Name == "LaenderkennzeichenDeUeV")
                                val = obj.ToString();
                            else 
                                val = ((int)obj).ToString();
                        }
                        else if (propInfo.PropertyType.Name == "String")
                        { 
                            val = obj.ToString();
                        }
                        else if (propInfo.PropertyType.Name == "DateTime")
                        {
                            val = ((DateTime)obj).ToString("dd.MM.yyyy");
                        }
                    }

                    var importNode = xmlDoc.CreateElement("Import", headerNode.NamespaceURI);
                    importNode.SetAttribute("Name", propInfo.Name);
                    importNode.SetAttribute("Value", val);
                    importNodesNode.AppendChild(importNode);
                }
                personNode.AppendChild(identNode);
                personNode.AppendChild(importNodesNode);
                headerNode.AppendChild(personNode);
            }

            // The root is appended after all AN elements are built, and after the declaration so
            // that the declaration comes first.
            xmlDoc.AppendChild(headerNode);

            return xmlDoc;
        }

        /// <summary>
        /// Returns null rather than an empty list when no employees are found; here addisonId is
        /// attached directly as the client number.
        /// </summary>
        public List<Models.Personal> GetPersonen(int addisonId)
        {
            var ret = new List<Models.Personal>();
            ThreadHelper.RunInSTAThread(() =>
            {
                var lohnProjekt = new AddisonLohn.Lohn();
                lohnProjekt.AttachMandantenNr(addisonId);
                if (lohnProjekt == null)
                    throw new Exception(string.Format(
                        "Lohn-Projekt konnte nicht fuer Mandant {0} geladen werden in {1}", addisonId,
                        GetType().FullName));
                // Personal is read without a null check, unlike in GetNaechsteFreiePersonalNummer.
                if (lohnProjekt.Personal.Count > 0)
                {
                    foreach (AddisonLohn.Personal person in lohnProjekt.Personal)
                    {
                        ret.Add(InnerSetPersonalDaten(person));
                    }
                }
            });
            return ret.Count == 0 ? null : ret;
        }
        
        Models.Personal InnerSetPersonalDaten(AddisonLohn.Personal person)
        {
            var ret = new Models.Personal
            {
                FirmenNummer = person.FirmenNr,
                Id = person.Id,
                Name = person.Name,
                Nummer = person.Nummer
            };
            DateTime monat=new DateTime();
            // Parses "MM.yyyy" of the current date, giving the first day of this month under a
            // culture that accepts that form; if parsing fails, monat stays DateTime.MinValue and
            // AddMonths(-1) would throw.
            DateTime.TryParse(DateTime.Now.Month.ToString("00") + "." + DateTime.Now.Year, out monat);
            // This runs inside GetPersonen's own STA lambda, so RunInSTAThread is entered again
            // per employee.
            ThreadHelper.RunInSTAThread(() => {
            
                // Steps back one month at a time, for at most 100 months, until a pay record
                // exists; after 100 misses monat is 100 months earlier and is queried once more
                // below.
                for(int i = 0; i<100; i++)
                {
                    dynamic prueflohn = person[monat, 0];
                    if (prueflohn != null)
                        break;
                    monat = monat.AddMonths(-1);
                }

                dynamic lohn = person[monat, 0];
                if (lohn != null && lohn.Bewegungen.Count > 0)
                {
                    foreach (dynamic bewegung in lohn.Bewegungen)
                    {
                        // Every movement gets the month where data was found, not the current
                        // month.
                        ret.LetztesGehalt.Add(new Models.LohnBewegung()
                        {
                            Betrag = bewegung.Betrag,
                            MonatsDatum = monat
                        });
                    }
                }

                if (lohn != null && lohn.Daten("Austritt") != null && lohn.Daten("Austritt") > 0)
                {
                    // Austritt is a day count from 30.12.1899, so a value of 2 gives 01.01.1900;
                    // both the base date and the ToString/Parse round trip depend on the current
                    // culture.
                    DateTime.TryParse("30.12.1899", out DateTime dt);
                    ret.AustrittsDatum = DateTime.Parse(dt.AddDays(double.Parse(lohn.Daten("Austritt").ToString())).ToString());
                }

                if (lohn != null)
                {
                    // Missing fields become empty strings; a non-null value that is not a string
                    // would make the cast throw.
                    ret.Adresse.Anrede =  (string)(lohn.Daten("Anrede") ?? string.Empty);
                    ret.Adresse.Vorname =  (string)(lohn.Daten("Vorname") ?? string.Empty);
                    ret.Adresse.Name = (string)(lohn.Daten("Name") ?? string.Empty);
                    ret.Adresse.Strasse = (string)(lohn.Daten("Strasse") ?? string.Empty);
                    ret.Adresse.PLZ = (string)(lohn.Daten("PLZ") ?? string.Empty); 
                    ret.Adresse.Ort = (string)(lohn.Daten("Ort") ?? string.Empty);
                }
            });
            return ret;
        }

    }
}
