/*
 * Holds one person's master data as settable properties for XML serialization, with the attributes
 * mapping the class to an anonymous XML type named Inhalte in a fixed namespace. Strings start
 * empty instead of null, and all four dates start at DateTime.MinValue.
 */
namespace Ralvitix.ModelsCS.Addison.PersonalStamm
{
	[System.SerializableAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "https://wolterskluwer.com/ImportPersonalstamm", TypeName = "Inhalte")]
	public class Person
	{

		/// <summary>
		/// The enum properties have no initializer, so each starts at its zero value.
		/// </summary>
		public Geschlecht Geschlecht { get; set; }

		public Familienstand Familienstand { get; set; }

		public LaenderkennzeichenDeUeV Nation { get; set; }

		/// <summary>
		/// Starting empty rather than null makes XmlSerializer write an empty element instead of
		/// leaving the element out.
		/// </summary>
		public string Zusatz { get; set; } = string.Empty;

		public string Vorsatz { get; set; } = string.Empty;

		public string Titel { get; set; } = string.Empty;

		public string Vorname { get; set; } = string.Empty;

		public string Name { get; set; } = string.Empty;

		public string Strasse { get; set; } = string.Empty;

		public string Anschriftzusatz { get; set; } = string.Empty;

		public string PLZ { get; set; } = string.Empty;

		public string Ort { get; set; } = string.Empty;

		public string GetName { get; set; } = string.Empty;

		public string GebOrt { get; set; } = string.Empty;

		public string GebLand { get; set; } = string.Empty;

		public System.DateTime GebDatum { get; set; } = System.DateTime.MinValue;

		public System.DateTime Eintritt { get; set; } = System.DateTime.MinValue;

		public System.DateTime Austritt { get; set; } = System.DateTime.MinValue;

		/// <summary>
		/// This has no initializer, but default(DateTime) is DateTime.MinValue, so it starts at the
		/// same value as the other dates.
		/// </summary>
		public System.DateTime Betriebzugehoerigkeit { get; set; }

		public string BeschaeftArt { get; set; } = string.Empty;

		public string BeschaeftOrt { get; set; } = string.Empty;

		public string AbrGruppe { get; set; } = string.Empty;

		public string Stammkst { get; set; } = string.Empty;

		public string Stammktr { get; set; } = string.Empty;

		public string Abteilung { get; set; } = string.Empty;

		public Abrechnungstyp AbrTyp { get; set; }

		public BuchungsTyp Buchungstyp { get; set; }
    }
}
