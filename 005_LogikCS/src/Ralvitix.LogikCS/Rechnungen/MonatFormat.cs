using System;
using System.Globalization;

namespace Ralvitix.LogikCS.Rechnungen
{
    /// <summary>Deutsche Monatsbezeichnungen.</summary>
    public static class MonatFormat
    {
        /// <summary>
        /// A fixed de-DE culture keeps names German, e.g. "Januar", whatever the thread culture is.
        /// </summary>
        private static readonly CultureInfo DeDe = CultureInfo.GetCultureInfo("de-DE");

        /// <param name="jahr">Vierstelliges Kalenderjahr.</param>
        /// <param name="monat">Kalendermonat von 1 bis 12.</param>
        public static string MonatJahr(int jahr, int monat)
        {
            // The explicit check gives a German message; jahr is not checked here, so an
            // out-of-range year throws from DateTime.
            if (monat < 1 || monat > 12) throw new ArgumentOutOfRangeException("monat", monat, "Monat muss zwischen 1 und 12 liegen.");
            return new DateTime(jahr, monat, 1).ToString("MMMM yyyy", DeDe);
        }

        /// <summary>Monat und Jahr eines Datums.</summary>
        public static string MonatJahr(DateTime d) => d.ToString("MMMM yyyy", DeDe);

        /// <summary>Monatsname ohne Jahr.</summary>
        /// <param name="monat">Kalendermonat von 1 bis 12.</param>
        public static string Monat(int monat)
        {
            if (monat < 1 || monat > 12) throw new ArgumentOutOfRangeException("monat", monat, "Monat muss zwischen 1 und 12 liegen.");
            // The year is arbitrary; only the month name is formatted.
            return new DateTime(2000, monat, 1).ToString("MMMM", DeDe);
        }
    }
}
