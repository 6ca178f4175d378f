/*
 * Maps the four BuchungsTyp values to digit strings 0 to 3 when XmlSerializer reads or writes
 * them.
 */
using System.Xml.Serialization;

namespace Ralvitix.ModelsCS.Addison.PersonalStamm
{
    public enum BuchungsTyp
    {
        [XmlEnum("0")]
        Standard = 0,
        [XmlEnum("1")]
        GeringfuegigBeschaeftigt = 1,
        [XmlEnum("2")]
        GesellschGeschaeftsfuehrer = 2,
        [XmlEnum("3")]
        AngestellterMitunternehmer = 3,
    }
}
