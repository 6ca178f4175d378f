/*
 * Three billing types that XmlSerializer writes and reads as the digits 0, 1 and 2.
 */
using Ralvitix.AddisonToKK.Logik;
using System.Xml.Serialization;

namespace Ralvitix.AddisonToKK.Models.Enumerations
{
    public enum Abrechnungstyp
    {
        [XmlEnum(Name = "0")] Abrechnungstyp0 = 0,
        [XmlEnum(Name = "1")] Abrechnungstyp1 = 1,
        [XmlEnum(Name = "2")] Abrechnungstyp2 = 2
    }
}
