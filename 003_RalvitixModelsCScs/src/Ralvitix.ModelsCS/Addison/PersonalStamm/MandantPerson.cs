/*
 * Maps an XML identification record's company, personnel number and billing month, exposing the
 * month as a DateTime that is stored as year.month text.
 */
namespace Ralvitix.ModelsCS.Addison.PersonalStamm
{
	using System.Xml.Serialization;
    using System;

	[System.SerializableAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "https://wolterskluwer.com/ImportPersonalstamm", TypeName = "Identifizierung")]
	public class MandantPerson
	{
		[XmlElement(ElementName = "Firma")]
		public long Firma { get; set; }
		[XmlElement(ElementName = "PersNummer")]
		public long PersonId { get; set; }

		[XmlIgnore]
		public DateTime AbrechnungsMonat
		{
			get
			{
				// An empty string means no month was read or set, so MinValue is returned instead
				// of parsing.
				if (_abrechnungsMonat != string.Empty)
					return DateTime.Parse(_abrechnungsMonat);

				return DateTime.MinValue;
			}
			set
			{
				// Only year and month are kept, so the day and time of the assigned value are
				// lost.
				_abrechnungsMonat = value.ToString("yyyy.MM");
			}
		}
		/// <summary>
		/// The serializer reads and writes this string, not AbrechnungsMonat, which is ignored.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName = "AbrMonat")]
		[System.ComponentModel.DataAnnotations.DisplayFormat(DataFormatString = "JJJJ.MM")]
		public string _abrechnungsMonat { get; set; } = string.Empty;
	}
}
