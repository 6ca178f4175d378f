/*
 * Maps the three document type codes to their effect on counters and to a display name. Both
 * counter rules throw ArgumentOutOfRangeException for any other code, while Bezeichnung returns a
 * fallback text, so callers can test with IstGueltig first.
 */
using System;

namespace Ralvitix.LogikCS.Rechnungen
{
    /// <summary>
    /// Regeln zur Belegart einer Rechnung.
    ///
    /// 380 = Rechnung, 381 = Gutschrift, 384 = Storno.
    /// </summary>
    public static class BelegartRegel
    {
        public const int Rechnung = 380;
        public const int Gutschrift = 381;
        public const int Storno = 384;

        public static bool IstGueltig(int belegart) =>
            belegart == Rechnung || belegart == Gutschrift || belegart == Storno;

        /// <summary>
        /// Gibt die Belegart die abgerechneten Zähler wieder frei?
        /// Nur ein Storno tut das.
        /// </summary>
        public static bool GibtZaehlerFrei(int belegart)
        {
            switch (belegart)
            {
                case Rechnung:  return false;
                case Gutschrift: return false;
                case Storno:    return true;
                default: throw new ArgumentOutOfRangeException(nameof(belegart), belegart,
                    "Unbekannte Belegart — erlaubt sind 380 (Rechnung), 381 (Gutschrift), 384 (Storno).");
            }
        }

        /// <summary>
        /// Only a Rechnung marks counters as billed. A Gutschrift neither marks nor releases them,
        /// so its counters stay as they were.
        /// </summary>
        public static bool MarkiertZaehlerAbgerechnet(int belegart)
        {
            switch (belegart)
            {
                case Rechnung:  return true;
                case Gutschrift: return false;
                case Storno:    return false;
                default: throw new ArgumentOutOfRangeException(nameof(belegart), belegart,
                    "Unbekannte Belegart — erlaubt sind 380 (Rechnung), 381 (Gutschrift), 384 (Storno).");
            }
        }

        public static string Bezeichnung(int belegart)
        {
            switch (belegart)
            {
                case Rechnung:  return "Rechnung";
                case Gutschrift: return "Gutschrift";
                case Storno:    return "Storno";
                // Unknown codes don't throw here. Example: 999 yields "Unbekannt(999)".
                default: return $"Unbekannt({belegart})";
            }
        }
    }
}
