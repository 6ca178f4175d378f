/*
 * Maps the three Abrechnungstyp values to the digit strings 0 to 2 in XML.
 */
using System.Xml.Serialization;

namespace Ralvitix.ModelsCS.Addison.PersonalStamm
{
    public enum Abrechnungstyp
    {
        [XmlEnum("0")]
        Abrechnungstyp0 = 0,
        [XmlEnum("1")]
        Abrechnungstyp1 = 1,
        [XmlEnum("2")]
        Abrechnungstyp2 = 2,
    }
}
