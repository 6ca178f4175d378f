using System.IO;
using System.Text;

namespace Ralvitix.LogikCS.Tools
{
    public static class Strings
    {
        /// <summary>
        /// Erkennt die Kodierung einer Datei: Byte-Order-Mark, sonst UTF-8, wenn der Inhalt gültiges UTF-8 ist, sonst die Vorgabe.
        /// </summary>
        public static Encoding ErkenneEncoding(string pfad, Encoding vorgabe)
        {
            byte[] inhalt = File.ReadAllBytes(pfad);
            if (inhalt.Length >= 3 && inhalt[0] == 0xEF && inhalt[1] == 0xBB && inhalt[2] == 0xBF) return new UTF8Encoding(true);
            if (inhalt.Length >= 2 && inhalt[0] == 0xFF && inhalt[1] == 0xFE) return Encoding.Unicode;
            if (inhalt.Length >= 2 && inhalt[0] == 0xFE && inhalt[1] == 0xFF) return Encoding.BigEndianUnicode;
            try
            {
                new UTF8Encoding(false, true).GetString(inhalt);
                return new UTF8Encoding(false);
            }
            catch (DecoderFallbackException)
            {
                return vorgabe;
            }
        }
    }
}
