/*
 * Writes each person entry of an import request to a temporary XML file, then passes that file's
 * path to a late-bound COM object's DoPersonalImport inside the STA wrapper. ErzeugeXml builds the
 * document: fixed identification fields for each entry, plus one Import element for every public
 * property of the person, each value formatted by FormatiereWert. The string the COM call returns
 * becomes the result, and an empty string counts as success. The XML file is deleted on success
 * and kept and logged otherwise.
 */
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using System;
using System.IO;
using System.Xml;

namespace Ralvitix.LogikCS.KlientSoftware.Addison
{
	/// <summary>
	/// Importiert neue Personen in eine Addison-Personalstammkartei.
	/// Ablauf: XML schreiben -> AddisonLohn.Lohn.DoPersonalImport(xmlPfad) aufrufen.
	///
	/// Wichtig: Der COM-Aufruf MUSS im STA-Thread laufen.
	/// Der ThreadHelfer.RunInSTAThread-Wrapper ist bereits eingebaut.
	/// </summary>
	public class PersonalImporter : Connect
	{
		public PersonalImporter(Container daten) : base(daten) { }

		/// <summary>
		/// Importiert die Personen aus der übergebenen Anfrage in Addison.
		/// Mehrere Personen in einem einzigen Aufruf erlaubt.
		/// </summary>
		/// <param name="request">Die Import-Anfrage mit allen einzelnen Personalstammsätzen.</param>
		/// <returns>Leerer Text = Import erfolgreich, sonst die Rückmeldung bzw. Fehlerbeschreibung.</returns>
		public string Import(PersonalImport request)
		{
			if (request == null) throw new System.ArgumentNullException(nameof(request));
			// An empty or missing list returns a message without writing any file or creating the
			// COM object.
			if (request.Eintraege == null || request.Eintraege.Count == 0) return "Keine Personal-Eintraege uebergeben.";

			// A fixed subfolder of the user's temp path, created on first use and shared by all
			// calls.
			string tempVerzeichnis = Path.Combine(Path.GetTempPath(), "TaxPilotPersonalImport");
			if (!Directory.Exists(tempVerzeichnis)) Directory.CreateDirectory(tempVerzeichnis);

			// The local time down to milliseconds in the name keeps earlier kept files from being
			// overwritten by later calls.
			string xmlPfad = Path.Combine(tempVerzeichnis, $"ImportPersonalstamm_{DateTime.Now:yyyyMMdd_HHmmss_fff}.xml");
			XmlDocument xml = PersonalImporter.ErzeugeXml(request);
			xml.Save(xmlPfad);

			// COM-Aufruf im STA-Thread ausführen
			string rueckmeldung = string.Empty;
			ThreadHelfer.RunInSTAThread(() =>
			{
				// _alohnInterOp comes from the base class; the object is created by ProgID and
				// bound with dynamic, so member names are only checked at run time.
				dynamic lohn = _alohnInterOp.CreateInstance("AddisonLohn.LohnClass");
				if (null == lohn)
				{
					InnerLogToFile("AddisonLohn.Lohn konnte nicht instanziiert werden.", Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations.FehlerArten.Fehler);
					rueckmeldung = "AddisonLohn.Lohn nicht verfuegbar";
				}
				else
				{
					// A null return from the COM call is mapped to empty, which the code below and
					// callers treat as success.
					rueckmeldung = (string)lohn.DoPersonalImport(xmlPfad) ?? string.Empty;
				}
			});

			// Bei Erfolg die temporäre XML wieder löschen, bei Fehler bleibt sie für Diagnose liegen
			if (string.IsNullOrEmpty(rueckmeldung))
			{
				// A failed delete is swallowed, so a locked file cannot turn a successful import
				// into an exception.
				try { File.Delete(xmlPfad); } catch { }
			}
			else
			{
				InnerLogToFile($"Personal-Import mit Fehlern: {rueckmeldung}. XML behalten: {xmlPfad}", Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations.FehlerArten.Warnung);
			}

			return rueckmeldung;
		}

		/// <summary>
		/// Erzeugt das XML-Dokument laut ImportPersonalstamm-Schema (Version 1).
		/// </summary>
		public static XmlDocument ErzeugeXml(PersonalImport request)
		{
			var xml = new XmlDocument();
			// XmlDocument.Save writes the file in the encoding named here, so umlauts end up as
			// single Latin-1 bytes.
			xml.AppendChild(xml.CreateXmlDeclaration("1.0", "ISO-8859-1", null));

			// Every element is created with this same namespace URI, so child elements do not get
			// an empty xmlns reset.
			XmlElement root = xml.CreateElement("ImportPersonalstamm", "https://wolterskluwer.com/ImportPersonalstamm");
			root.SetAttribute("Version", "1");
			root.SetAttribute("Ueberschreiben", request.Ueberschreiben ? "true" : "false");
			root.SetAttribute("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");

			// The property list of PersonalImportPerson defines the import fields; adding a public
			// property adds an Import element to every entry.
			System.Type typ = typeof(PersonalImportPerson);

			foreach (PersonalImportEintrag eintrag in request.Eintraege)
			{
				XmlElement anElement = xml.CreateElement("AN", "https://wolterskluwer.com/ImportPersonalstamm");

				// Identifizierung
				XmlElement idElement = xml.CreateElement("Identifizierung", "https://wolterskluwer.com/ImportPersonalstamm");

				XmlElement firmaElement = xml.CreateElement("Firma", "https://wolterskluwer.com/ImportPersonalstamm");
				firmaElement.InnerText = eintrag.Identifizierung.Firma.ToString();
				idElement.AppendChild(firmaElement);

				XmlElement persElement = xml.CreateElement("PersNummer", "https://wolterskluwer.com/ImportPersonalstamm");
				persElement.InnerText = eintrag.Identifizierung.PersonalNummer.ToString();
				idElement.AppendChild(persElement);

				XmlElement monatElement = xml.CreateElement("AbrMonat", "https://wolterskluwer.com/ImportPersonalstamm");
				// The month comes as a preformatted string, unlike the numeric Firma and
				// PersNummer above.
				monatElement.InnerText = eintrag.Identifizierung.AbrechnungsMonatString;
				idElement.AppendChild(monatElement);

				anElement.AppendChild(idElement);

				// Inhalte - jedes Property der Person wird zu einem Import-Element
				XmlElement inhalteElement = xml.CreateElement("Inhalte", "https://wolterskluwer.com/ImportPersonalstamm");

				foreach (System.Reflection.PropertyInfo pi in typ.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
				{
					object wert = pi.GetValue(eintrag.Person, null);
					// Only a plain DateTime is skipped when it equals MinValue; a null nullable
					// date still produces an element with an empty Value.
					string wertText = PersonalImporter.FormatiereWert(wert, pi.PropertyType);

					// Ein leeres Datum (DateTime.MinValue) überspringen
					if (pi.PropertyType == typeof(DateTime) && (DateTime)wert == DateTime.MinValue) continue;

					XmlElement importElement = xml.CreateElement("Import", "https://wolterskluwer.com/ImportPersonalstamm");
					// The property name is written literally as the field name, so renaming a
					// property changes what the import receives.
					importElement.SetAttribute("Name", pi.Name);
					importElement.SetAttribute("Value", wertText);
					inhalteElement.AppendChild(importElement);
				}

				anElement.AppendChild(inhalteElement);
				root.AppendChild(anElement);
			}

			// The root is appended after the declaration, which keeps the declaration first in the
			// document.
			xml.AppendChild(root);
			return xml;
		}

		private static string FormatiereWert(object value, System.Type typ)
		{
			if (null == value) return string.Empty;
			if (typ == typeof(DateTime))
			{
				DateTime d = (DateTime)value;
				// The format is day.month.year with two-digit day and month and a four-digit year.
				return d == DateTime.MinValue ? string.Empty : d.ToString("dd.MM.yyyy");
			}
			if (typ == typeof(bool))
			{
				// Booleans are written as 1 or 0, not as true or false.
				return ((bool)value) ? "1" : "0";
			}
			if (typ.IsPrimitive || typ == typeof(decimal))
			{
				// Invariant culture keeps a decimal point, so 1234.5m becomes "1234.5" rather than
				// "1234,5".
				return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
			}
			if (typ.IsEnum)
			{
				// Enums are written as their numeric value, not their name.
				return ((int)value).ToString();
			}
			return value.ToString();
		}
	}
}
