/*
 * Defines two groups of types. Personal, LohnBewegung and Adresse are plain in-memory holders for
 * an employee with salary movements and an address. PersonalImport and its nested types mirror an
 * XML document for XmlSerializer: a root ImportPersonalstamm element holds repeated AN elements.
 * Each AN element has an Identifizierung part (company, personnel number, billing month) and an
 * Inhalte part (personal data), all in one XML namespace. MandantPerson keeps the billing month as
 * serialized text and offers a DateTime view over it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Ralvitix.AddisonToKK.Models.Enumerations;
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.AddisonToKK.Models
{
    public class Personal
    {
        public int Nummer { get; set; } = default!;
        public int FirmenNummer { get; set; } = 0;
        public int Id { get; set; } = 0;
        public string Name { get; set; } = string.Empty;
        public List<LohnBewegung> LetztesGehalt { get; set; } = new List<LohnBewegung>();
        /// <summary>
        /// Unlike LetztesGehalt, this nests lists, so it can hold several such salary lists side by
        /// side.
        /// </summary>
        public List<List<LohnBewegung>> ListeGehaelter { get; set; } = new List<List<LohnBewegung>>();
        /// <summary>
        /// DateTime.MinValue stands for no exit date.
        /// </summary>
        public DateTime AustrittsDatum { get; set; } = DateTime.MinValue;
        public Adresse Adresse { get; set; } = new Adresse();
    }
    public class LohnBewegung
    {
        public double Betrag { get; set; } = 0d;
        public DateTime MonatsDatum { get; set; } = DateTime.MinValue;
    }
    public class Adresse
    {
        public string Anrede { get; set; } = string.Empty;
        public string Vorname { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Strasse { get; set; } = string.Empty;
        public string PLZ { get; set; } = string.Empty;
        public string Ort { get; set; } = string.Empty;
    }

    [Serializable()]
    [XmlRoot(ElementName = "ImportPersonalstamm", Namespace = "https://wolterskluwer.com/ImportPersonalstamm")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true,
        Namespace = "https://wolterskluwer.com/ImportPersonalstamm")]
    public class PersonalImport
    {
        /// <summary>
        /// XmlElement on the list, with no XmlArray, writes each Container as its own AN element
        /// directly under the root, with no wrapping element.
        /// </summary>
        [XmlElement(ElementName = "AN")]
        public List<Container> Container { get; set; } = new List<Container>();
    }

    [Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "AN", AnonymousType = true,
        Namespace = "https://wolterskluwer.com/ImportPersonalstamm")]
    public class Container
    {
        /// <summary>
        /// The two child elements of each AN entry are named Identifizierung and Inhalte.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Identifizierung")]
        public MandantPerson MandantPerson { get; set; } = new MandantPerson();
        [System.Xml.Serialization.XmlElementAttribute("Inhalte")]
        public Person Person { get; set; } = new Person();
    }
    [Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "Identifizierung", AnonymousType = true,
        Namespace = "https://wolterskluwer.com/ImportPersonalstamm")]
    public class MandantPerson
    {
        /// <summary>
        /// XmlIgnore keeps this view out of the XML; it reads and writes _abrechnungsMonat instead.
        /// The setter keeps only a four-digit year, a dot and a two-digit month, and drops the day
        /// and time.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public DateTime AbrechnungsMonat
        {
            get
            {
                // Only the empty string maps to DateTime.MinValue; any other text goes to
                // DateTime.Parse, which throws on text it cannot read.
                return _abrechnungsMonat == String.Empty ? DateTime.MinValue : DateTime.Parse(_abrechnungsMonat); ;
            }
            set
            {
                _abrechnungsMonat = value.ToString("yyyy.MM");
            }
        }
        [System.Xml.Serialization.XmlElementAttribute("Firma")]
        public long Firma { get; set; } = 0;
        [System.Xml.Serialization.XmlElementAttribute("PersNummer")]
        public long PersonId { get; set; } = 0;
        /// <summary>
        /// This member is public because XmlSerializer only handles public members; it is the text
        /// actually written as AbrMonat. DisplayFormat is metadata only and does not affect
        /// XmlSerializer.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("AbrMonat")]
        [DisplayFormat(DataFormatString = "JJJJ.MM")]
        public string _abrechnungsMonat { get; set; } = string.Empty;
    }

    /// <summary>
    /// Members without XmlElement attributes are written under their own property names, and enums
    /// are written as their member names.
    /// </summary>
    [Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "Inhalte", AnonymousType = true,
        Namespace = "https://wolterskluwer.com/ImportPersonalstamm")]
    public class Person
    {
        /// <summary>
        /// Has no initializer, so it starts at default(DateTime), the same value the other dates
        /// get explicitly from DateTime.MinValue.
        /// </summary>
        public DateTime Betriebzugehoerigkeit { get; set; }
        public Geschlecht Geschlecht { get; set; } = Geschlecht.unbestimmt;
        public Familienstand Familienstand { get; set; } = Familienstand.ledig;
        public string Zusatz { get; set; } = string.Empty;
        public string Vorsatz { get; set; } = string.Empty;
        public string Titel { get; set; } = string.Empty;
        public string Vorname { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Strasse { get; set; } = string.Empty;
        public string Anschriftzusatz { get; set; } = string.Empty;
        public LaenderkennzeichenDeUeV Nation { get; set; } = LaenderkennzeichenDeUeV.D;
        public string PLZ { get; set; } = string.Empty;
        public string Ort { get; set; } = string.Empty;
        public string GetName { get; set; } = string.Empty;
        public string GebOrt { get; set; } = string.Empty;
        public string GebLand { get; set; } = string.Empty;
        public DateTime GebDatum { get; set; } = DateTime.MinValue;
        public DateTime Eintritt { get; set; } = DateTime.MinValue;
        public DateTime Austritt { get; set; } = DateTime.MinValue;
        public string BeschaeftArt { get; set; } = string.Empty;
        public string BeschaeftOrt { get; set; } = string.Empty;
        public string AbrGruppe { get; set; } = string.Empty;
        public string Stammkst { get; set; } = string.Empty;
        public string Stammktr { get; set; } = string.Empty;
        public Abrechnungstyp AbrTyp { get; set; } = Abrechnungstyp.Abrechnungstyp0;
        public BuchungsTyp Buchungstyp { get; set; } = BuchungsTyp.Standard;
        public string Abteilung { get; set; } = string.Empty;
    }
}
