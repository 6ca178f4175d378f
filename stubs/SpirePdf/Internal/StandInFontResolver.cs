// Stand-in for Spire.PDF, not the real library: font resolver that gives PDFsharp real TrueType files on Linux.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Fonts;

namespace Spire.Pdf.Internal
{
    /// <summary>
    /// PDFsharp 6 (core build) has no font access of its own on Linux. This resolver maps any family name
    /// (Arial, Helvetica, Calibri, ...) to the DejaVu fonts of the Debian package fonts-dejavu-core
    /// (/usr/share/fonts/truetype/dejavu). Serif and monospace names go to DejaVu Serif / DejaVu Sans Mono.
    /// On Windows PDFsharp's own Windows font lookup is used instead.
    /// </summary>
    internal sealed class StandInFontResolver : IFontResolver
    {
        private static readonly object Sperre = new object();
        private static bool _eingerichtet;

        private static readonly string[] Suchordner =
        {
            "/usr/share/fonts/truetype/dejavu",
            "/usr/share/fonts/dejavu",
            "/usr/share/fonts",
            "/usr/local/share/fonts",
        };

        private readonly Dictionary<string, byte[]> _cache = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Installs the resolver once, unless the host program has set its own.</summary>
        internal static void Einrichten()
        {
            if (_eingerichtet) return;
            lock (Sperre)
            {
                if (_eingerichtet) return;
                try
                {
                    if (OperatingSystem.IsWindows())
                        GlobalFontSettings.UseWindowsFontsUnderWindows = true;
                    else if (GlobalFontSettings.FontResolver == null)
                        GlobalFontSettings.FontResolver = new StandInFontResolver();
                }
                catch (InvalidOperationException)
                {
                    // PDFsharp already used fonts with another setting: keep it.
                }
                _eingerichtet = true;
            }
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            string name = (familyName ?? string.Empty).ToLowerInvariant();
            string basis;
            if (name.Contains("mono") || name.Contains("courier") || name.Contains("consolas") || name.Contains("lucida console"))
                basis = "DejaVuSansMono";
            else if (name.Contains("serif") && !name.Contains("sans") || name.Contains("times") || name.Contains("georgia") || name.Contains("cambria") || name.Contains("garamond"))
                basis = "DejaVuSerif";
            else
                basis = "DejaVuSans";

            string schnitt;
            if (basis == "DejaVuSerif")
                schnitt = isBold && isItalic ? "-BoldItalic" : isBold ? "-Bold" : isItalic ? "-Italic" : "";
            else
                schnitt = isBold && isItalic ? "-BoldOblique" : isBold ? "-Bold" : isItalic ? "-Oblique" : "";

            // face name = file name without .ttf; fall back to the regular face with simulation if a style file is missing
            string face = basis + schnitt;
            if (FindeDatei(face) != null) return new FontResolverInfo(face);
            if (FindeDatei(basis) != null) return new FontResolverInfo(basis, isBold, isItalic);
            if (FindeDatei("DejaVuSans") != null) return new FontResolverInfo("DejaVuSans", isBold, isItalic);
            throw new InvalidOperationException(
                "Spire.Pdf stand-in: no TrueType font found for '" + familyName + "'. Install the Debian package fonts-dejavu-core " +
                "(DejaVuSans.ttf under /usr/share/fonts/truetype/dejavu), or set PdfSharp.Fonts.GlobalFontSettings.FontResolver yourself.");
        }

        public byte[] GetFont(string faceName)
        {
            lock (_cache)
            {
                if (_cache.TryGetValue(faceName, out byte[] daten)) return daten;
                string pfad = FindeDatei(faceName)
                    ?? throw new InvalidOperationException("Spire.Pdf stand-in: font file " + faceName + ".ttf not found.");
                daten = File.ReadAllBytes(pfad);
                _cache[faceName] = daten;
                return daten;
            }
        }

        private static readonly Dictionary<string, string> Pfade = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private static string FindeDatei(string face)
        {
            lock (Pfade)
            {
                if (Pfade.TryGetValue(face, out string bekannt)) return bekannt;
                string gefunden = null;
                foreach (string ordner in Suchordner)
                {
                    if (!Directory.Exists(ordner)) continue;
                    try
                    {
                        gefunden = Directory.EnumerateFiles(ordner, face + ".ttf", SearchOption.AllDirectories).FirstOrDefault();
                    }
                    catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                    {
                        gefunden = null;
                    }
                    if (gefunden != null) break;
                }
                Pfade[face] = gefunden;
                return gefunden;
            }
        }
    }
}
