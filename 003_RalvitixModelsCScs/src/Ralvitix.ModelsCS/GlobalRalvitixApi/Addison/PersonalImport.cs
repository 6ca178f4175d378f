/*
 * Defines the object graph that XmlSerializer maps to and from an ImportPersonalstamm XML document
 * in its own namespace. The root carries an Ueberschreiben attribute and one AN element per
 * PersonalImportEintrag, and each entry holds an Identifizierung and an Inhalte element. The
 * Identifizierung class converts its month between a DateTime used by code and a "yyyy.MM" string
 * written to XML. PersonalImportPerson has no mapping attributes, so each public property becomes
 * a child element named after the property.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.Addison
{
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "https://wolterskluwer.com/ImportPersonalstamm")]
    [XmlRoot(ElementName = "ImportPersonalstamm", Namespace = "https://wolterskluwer.com/ImportPersonalstamm")]
    public class PersonalImport
    {
        /// <summary>
        /// Written as an attribute on the root element and true unless a caller clears it.
        /// </summary>
        [XmlAttribute(AttributeName = "Ueberschreiben")]
        public bool Ueberschreiben { get; set; } = true;

        /// <summary>
        /// XmlElement on a list writes each item as a sibling AN element directly under the root,
        /// with no wrapping element; an empty list writes none.
        /// </summary>
        [XmlElement(ElementName = "AN")]
        public List<PersonalImportEintrag> Eintraege { get; set; } = new List<PersonalImportEintrag>();
    }

    [Serializable]
    [XmlType(TypeName = "AN", AnonymousType = true, Namespace = "https://wolterskluwer.com/ImportPersonalstamm")]
    public class PersonalImportEintrag
    {
        [XmlElement(ElementName = "Identifizierung")]
        public PersonalImportIdentifizierung Identifizierung { get; set; } = new PersonalImportIdentifizierung();

        [XmlElement(ElementName = "Inhalte")]
        public PersonalImportPerson Person { get; set; } = new PersonalImportPerson();
    }

    [Serializable]
    [XmlType(TypeName = "Identifizierung", AnonymousType = true, Namespace = "https://wolterskluwer.com/ImportPersonalstamm")]
    public class PersonalImportIdentifizierung
    {
        [XmlElement(ElementName = "Firma")]
        public long Firma { get; set; }

        [XmlElement(ElementName = "PersNummer")]
        public long PersonalNummer { get; set; }

        /// <summary>
        /// String proxy for XML: reading gives an empty string for DateTime.MinValue and otherwise
        /// year and month joined by a dot; writing a null or empty string restores MinValue, and
        /// anything else goes through culture-dependent DateTime.Parse.
        /// </summary>
        [XmlElement(ElementName = "AbrMonat")]
        public string AbrechnungsMonatString
        {
            get
            {
                if (this.AbrechnungsMonat == DateTime.MinValue)
                    return string.Empty;

                return this.AbrechnungsMonat.ToString("yyyy.MM");
            }
            set
            {
                this.AbrechnungsMonat = string.IsNullOrEmpty(value) ? DateTime.MinValue : DateTime.Parse(value);
            }
        }

        /// <summary>
        /// Kept out of the XML; defaults to the first day of the month in which the instance is
        /// built, so a new entry serializes with the current month.
        /// </summary>
        [XmlIgnore]
        public DateTime AbrechnungsMonat { get; set; } = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
    }

    [Serializable]
    [XmlType(TypeName = "Inhalte", AnonymousType = true, Namespace = "https://wolterskluwer.com/ImportPersonalstamm")]
    public class PersonalImportPerson
    {
        public int Geschlecht { get; set; }
        public int Familienstand { get; set; }
        public int AbrTyp { get; set; }
        public int Buchungstyp { get; set; }
        public string Anrede { get; set; } = string.Empty;
        public string Zusatz { get; set; } = string.Empty;
        public string Vorsatz { get; set; } = string.Empty;
        public string Titel { get; set; } = string.Empty;
        public string Vorname { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Strasse { get; set; } = string.Empty;
        public string Anschriftzusatz { get; set; } = string.Empty;
        public string Nation { get; set; } = "D";
        public string PLZ { get; set; } = string.Empty;
        public string Ort { get; set; } = string.Empty;
        public string GetName { get; set; } = string.Empty;
        public string GebOrt { get; set; } = string.Empty;
        public string GebLand { get; set; } = string.Empty;
        /// <summary>
        /// These DateTime members default to MinValue and, unlike AbrechnungsMonat, have no proxy,
        /// so an unset date is still written as an element holding the minimum date value.
        /// </summary>
        public DateTime GebDatum { get; set; } = DateTime.MinValue;
        public DateTime Eintritt { get; set; } = DateTime.MinValue;
        public DateTime Austritt { get; set; } = DateTime.MinValue;
        public DateTime Betriebzugehoerigkeit { get; set; } = DateTime.MinValue;
        public string BeschaeftArt { get; set; } = string.Empty;
        public string BeschaeftOrt { get; set; } = string.Empty;
        public string AbrGruppe { get; set; } = string.Empty;
        public string Stammkst { get; set; } = string.Empty;
        public string Stammktr { get; set; } = string.Empty;
        public string Abteilung { get; set; } = string.Empty;
    }
}
