/*
 * Country code enum with a single member, serialized to XML as "D".
 */
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace Ralvitix.AddisonToKK.Models.Enumerations
{
    public enum LaenderkennzeichenDeUeV
    {
        [XmlEnum(Name = "D")] D
    }
}
