/*
 * Marital status, written to XML as 0 for ledig or 1 for verheiratet.
 */
using Ralvitix.AddisonToKK.Logik;
using System.Xml.Serialization;

namespace Ralvitix.AddisonToKK.Models.Enumerations
{
    public enum Familienstand
    {
        [XmlEnum(Name = "0")] ledig = 0,
        [XmlEnum(Name = "1")] verheiratet = 1
    }
}
