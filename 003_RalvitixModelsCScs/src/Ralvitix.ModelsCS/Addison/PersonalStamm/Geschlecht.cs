/*
 * Geschlecht serializes as XML digits 0 to 2, with unbestimmt as the default zero.
 */
using System.Xml.Serialization;

namespace Ralvitix.ModelsCS.Addison.PersonalStamm
{
    public enum Geschlecht
    {
        [XmlEnum("0")]
        unbestimmt = 0,
        [XmlEnum("1")]
        maennlich = 1,
        [XmlEnum("2")]
        weiblich = 2,
    }
}
