using System.Linq;
using System.IO;
using System.Text;

namespace Ralvitix.LogikCS.Tools
{
    public static class Strings
    {
        /// <summary>Das doppelte Hochkomma (") als Zeichenkette.</summary>
        public const string vbHochkommaDoppelt = "\"";

        /// <summary>
        /// Repariert Text, dessen UTF-8-Bytes als Latin-1/Windows-1252 gelesen wurden ("RÃ¼ckerstattung" → "Rückerstattung"); sonst unverändert.
        /// </summary>
        public static string KonvertiereZuUtf8(this string text)
        {
            if (string.IsNullOrEmpty(text) || !text.Any(c => c >= 0xC2 && c <= 0xF4)) return text ?? string.Empty;
            if (text.Any(c => c > 0xFF)) return text;
            try
            {
                return new UTF8Encoding(false, true).GetString(Encoding.Latin1.GetBytes(text));
            }
            catch (DecoderFallbackException)
            {
                return text;
            }
        }

        /// <summary>MD5 des Textes (UTF-8) als Hex-Zeichenkette in Kleinbuchstaben.</summary>
        public static string GetMd5String(string text) =>
            System.Convert.ToHexStringLower(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text ?? string.Empty)));

        /// <summary>MD5 des Dateiinhalts als Hex-Zeichenkette in Kleinbuchstaben (Dateiname in der Warteschlange).</summary>
        public static string GetHashFromFile(string pfad)
        {
            using FileStream datei = File.OpenRead(pfad);
            return System.Convert.ToHexStringLower(System.Security.Cryptography.MD5.HashData(datei));
        }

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
