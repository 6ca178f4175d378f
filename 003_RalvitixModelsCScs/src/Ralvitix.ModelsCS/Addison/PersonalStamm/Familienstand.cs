/*
 * Familienstand values serialize to XML as the digit strings 0 and 1.
 */
using System.Xml.Serialization;

namespace Ralvitix.ModelsCS.Addison.PersonalStamm
{
    public enum Familienstand
    {
        [XmlEnum("0")]
        ledig = 0,
        [XmlEnum("1")]
        verheiratet = 1,
    }
}
