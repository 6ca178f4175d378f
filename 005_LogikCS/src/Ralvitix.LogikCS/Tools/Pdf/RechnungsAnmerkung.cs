/*
 * Normalises an invoice note to "\n" line breaks and trims it; blank input gives null, which
 * IstSichtbar reports as not visible.
 */
namespace Ralvitix.LogikCS.Tools.Pdf
{
    public static class RechnungsAnmerkung
    {
        public static string Aufbereiten(string anmerkung)
        {
            if (string.IsNullOrWhiteSpace(anmerkung))
                return null;

            // "\r\n" is replaced first, so a Windows break becomes one "\n" and not two.
            return anmerkung
                .Replace("\r\n", "\n")
                .Replace("\r", "\n")
                .Trim();
        }

        public static bool IstSichtbar(string anmerkung)
        {
            return Aufbereiten(anmerkung) != null;
        }
    }
}
