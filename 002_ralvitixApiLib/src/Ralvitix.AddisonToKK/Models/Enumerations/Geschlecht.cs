/*
 * Gender codes that XmlSerializer writes and reads as 0, 1 and 2 instead of names.
 */
using System.Xml.Serialization;

namespace Ralvitix.AddisonToKK.Models.Enumerations
{
    public enum Geschlecht
    {
        [XmlEnum(Name = "0")] unbestimmt = 0,
        [XmlEnum(Name = "1")] maennlich = 1,
        [XmlEnum(Name = "2")] weiblich = 2
    }
}
