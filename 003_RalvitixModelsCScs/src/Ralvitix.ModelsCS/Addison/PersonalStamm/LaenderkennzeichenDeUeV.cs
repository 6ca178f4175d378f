/*
 * The only member, D, is zero, so default values serialize as D.
 */
using System.Xml.Serialization;

namespace Ralvitix.ModelsCS.Addison.PersonalStamm
{
    public enum LaenderkennzeichenDeUeV
    {
        [XmlEnum("D")]
        D = 0,
    }
}
