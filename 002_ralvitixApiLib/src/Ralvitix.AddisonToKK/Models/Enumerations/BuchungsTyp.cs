/*
 * Booking types that XML serialization writes as the numeric strings 0 to 3 rather than as their
 * member names.
 */
using System.Xml.Serialization;

namespace Ralvitix.AddisonToKK.Models.Enumerations
{
    public enum BuchungsTyp
    {
        [XmlEnum(Name = "0")] Standard = 0,
        [XmlEnum(Name = "1")] GeringfuegigBeschaeftigt = 1,
        [XmlEnum(Name = "2")] GesellschGeschaeftsfuehrer = 2,
        [XmlEnum(Name = "3")] AngestellterMitunternehmer = 3
    }
}
