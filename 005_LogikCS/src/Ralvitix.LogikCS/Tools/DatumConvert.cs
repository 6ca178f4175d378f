/*
 * Converts and computes calendar values: Unix-epoch milliseconds to DateTime, month bounds,
 * Monday-to-Sunday week bounds, German name tables and a clamped day-offset range. It also parses
 * date strings written in several national formats. TryParse first tries the current culture. If
 * that fails, it splits the string by the two-letter culture code, collects day, month and year as
 * integers and rebuilds a German-format date. DatumParsen is a separate chain: the given culture,
 * then a swapped culture, then DatumsTools.TryParse. DatumsErweiterungen only forwards to the
 * static helpers, so both call styles behave the same.
 */
using System;
using System.Globalization;
using Microsoft.VisualBasic.CompilerServices;
using System.Linq;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;

namespace Ralvitix.LogikCS.Tools
{
        public class DatumsHelfer
    {

        #region einige allgemeine Zeug-Datums-Funktions
        public static System.DateTime GetDatumFromMilliSekunden(long millisekunden)
        {
            // The result has DateTimeKind.Unspecified and is not converted to local time;
            // 86,400,000 ms gives the second day of 1970, and negative values give times before
            // 1970.
            return new DateTime(1970, 1, 1, 0, 0, 0).AddMilliseconds(millisekunden);
        }

        public static DateTime GetErstenTagDesMonats(DateTime dt)
        {
            // The time of day is kept, so only the day is set to 1.
            return new DateTime(dt.Year, dt.Month, 1, dt.Hour, dt.Minute, dt.Second, dt.Millisecond);
        }

        public static DateTime GetLetztenTagDesMonats(DateTime dt)
        {
            // Going to the 1st, adding a month and stepping back one day handles every month
            // length; in a leap year, February gives the 29th. The time of day is carried over
            // unchanged.
            DateTime result = new DateTime(dt.Year, dt.Month, 1, dt.Hour, dt.Minute, dt.Second, dt.Millisecond);
            result = result.AddMonths(1);
            return result.AddDays(-1);
        }

        public static System.DateTime GetWocheStartTag(System.DateTime datum)
        {
            // Weeks start on Monday, so each weekday steps back by its distance to Monday, from 0
            // for Monday to 6 for Sunday; the time of day is kept. The final else can't be reached
            // because the seven branches cover every DayOfWeek value.
            if (datum.DayOfWeek == DayOfWeek.Monday)
            {
                return datum;
            }
            else if (datum.DayOfWeek == DayOfWeek.Tuesday)
            {
                return datum.AddDays(-1);
            }
            else if (datum.DayOfWeek == DayOfWeek.Wednesday)
            {
                return datum.AddDays(-2);
            }
            else if (datum.DayOfWeek == DayOfWeek.Thursday)
            {
                return datum.AddDays(-3);
            }
            else if (datum.DayOfWeek == DayOfWeek.Friday)
            {
                return datum.AddDays(-4);
            }
            else if (datum.DayOfWeek == DayOfWeek.Saturday)
            {
                return datum.AddDays(-5);
            }
            else if (datum.DayOfWeek == DayOfWeek.Sunday)
            {
                return datum.AddDays(-6);
            }
            else
            {
                return DateTime.MinValue; // will never be reached
            }
        }

        public static System.DateTime GetWocheEndeTag(System.DateTime datum)
        {
            // Mirrors GetWocheStartTag with Sunday as the last day: Monday moves forward 6 days
            // and Sunday is returned unchanged.
            if (datum.DayOfWeek == DayOfWeek.Monday)
            {
                return datum.AddDays(6);
            }
            else if (datum.DayOfWeek == DayOfWeek.Tuesday)
            {
                return datum.AddDays(5);
            }
            else if (datum.DayOfWeek == DayOfWeek.Wednesday)
            {
                return datum.AddDays(4);
            }
            else if (datum.DayOfWeek == DayOfWeek.Thursday)
            {
                return datum.AddDays(3);
            }
            else if (datum.DayOfWeek == DayOfWeek.Friday)
            {
                return datum.AddDays(2);
            }
            else if (datum.DayOfWeek == DayOfWeek.Saturday)
            {
                return datum.AddDays(1);
            }
            else if (datum.DayOfWeek == DayOfWeek.Sunday)
            {
                return datum;
            }
            else
            {
                return DateTime.MinValue; // will never be reached
            }
        }

        public static System.DateTime GetWocheEndeArbeitsTag(System.DateTime datum)
        {
            // Returns the Friday of the same Monday-based week, so Saturday and Sunday step back
            // to the Friday before them rather than forward to the next one.
            if (datum.DayOfWeek == DayOfWeek.Monday)
            {
                return datum.AddDays(4);
            }
            else if (datum.DayOfWeek == DayOfWeek.Tuesday)
            {
                return datum.AddDays(3);
            }
            else if (datum.DayOfWeek == DayOfWeek.Wednesday)
            {
                return datum.AddDays(2);
            }
            else if (datum.DayOfWeek == DayOfWeek.Thursday)
            {
                return datum.AddDays(1);
            }
            else if (datum.DayOfWeek == DayOfWeek.Friday)
            {
                return datum;
            }
            else if (datum.DayOfWeek == DayOfWeek.Saturday)
            {
                return datum.AddDays(-1);
            }
            else if (datum.DayOfWeek == DayOfWeek.Sunday)
            {
                return datum.AddDays(-2);
            }
            else
            {
                return DateTime.MinValue; // will never be reached
            }
        }

        #endregion

        // Wandelt einen DatumsString per Konvention eines festgelegten cultureCodes ins DateTime-Format um
        public static void TryParse(string datumsstring, ref System.DateTime ziel, string isoCode = "de")
        {
            // An empty or null string yields DateTime.MinValue without an exception; every later
            // failure path throws instead of returning a flag.
            if (string.IsNullOrEmpty(datumsstring))
            {
                ziel = DateTime.MinValue;
                return;
            }
            else
            {
                DateTime outDatum = new DateTime();
                // TryParse here uses the current thread culture and leaves outDatum at MinValue on
                // failure, so the comparison below is the success test; only the date part is
                // kept.
                DateTime.TryParse(datumsstring, out outDatum);
                if (outDatum > DateTime.MinValue)
                {
                    ziel = outDatum.Date;
                    return;
                }
                else
                {
                    // The code must have exactly two letters because it selects both the
                    // CultureInfo and the case of the switch below.
                    if (string.IsNullOrEmpty(isoCode) == true || isoCode.Length != 2)
                        throw new Exception("Iso-Code leer oder falsche Laenge");


                    int Tag = 0;
                    int Monat = 0;
                    int Jahr = 0;
                    var Kultur = System.Globalization.CultureInfo.GetCultureInfo(isoCode);
                    var dtFormatInfo = Kultur.DateTimeFormat;
                    // Tokens are split on single spaces, so the formats below expect day, month
                    // and year as the first three tokens.
                    var zerlegtesDatum = datumsstring.Split(' ');
                    switch (isoCode.ToUpper())
                    {
                        // 01.01.2021_3012420931344
                        case "DE":
                            // Example "01.01.2021_3012420931344": the dot split gives "01", "01"
                            // and "2021_3012420931344", and cutting at '_' leaves year 2021.
                            // Conversions.ToInteger throws on non-numeric parts, and fewer than
                            // three parts throws on indexing.
                            zerlegtesDatum = zerlegtesDatum[0].Split('.');
                            Tag = Conversions.ToInteger(zerlegtesDatum[0]);
                            Monat = Conversions.ToInteger(zerlegtesDatum[1]);
                            Jahr = Conversions.ToInteger(zerlegtesDatum[2].Split('_')[0]);
                            break;
                        case "PL":
                        case "ES":
                        case "IT":
                            {
                                // The month token is matched as a case-insensitive prefix of the
                                // culture's full month names, so "marzo" or a shortened form of it
                                // gives index 2 and Monat 3. A failed day or year parse leaves 0,
                                // which the check further down rejects.
                                int.TryParse(zerlegtesDatum.First(), out Tag);
                                var counter = 0;
                                var monatAnzahl = dtFormatInfo.MonthNames.Length;
                                while (counter < monatAnzahl)
                                {
                                    if(dtFormatInfo.MonthNames[counter].ToLower().StartsWith(zerlegtesDatum[1].ToLower())==true)
                                    {
                                        Monat = counter + 1;
                                        break;
                                    }
                                    else
                                    {
                                        counter++;
                                    }
                                }

                                int.TryParse(zerlegtesDatum[2], out Jahr);
                                break;
                            }
                        // 05 janv. 2021 oder
                        // 07 févr. 2021 oder
                        // 11 mrt. 2021 oder
                        // 15 apr. 2021 oder
                        // 25 mei 2021 oder
                        //09 jun. 2021 oder
                        //09 jul. 2021 oder
                        //11 aug. 2021 oder
                        //13 sep. 2021 oder
                        //26 okt. 2021 oder
                        //23 nov. 2021 oder
                        //25 déc. 2021
                        case "SE":
                        case "NL":
                        case "FR":
                        case "BE":
                        case "TR":
                            {
                                int.TryParse(zerlegtesDatum.First(), out Tag);
                                var counter = 0;
                                // Unlike the prefix test above, this needs a full case-insensitive
                                // match against the culture's abbreviations. counter only advances
                                // on a mismatch, so Monat ends up as the matching position plus 1.
                                dtFormatInfo.AbbreviatedMonthNames.ToList().ForEach(x =>
                                {
                                    if(x.ToLower()== zerlegtesDatum[1].ToLower())
                                    {
                                        Monat = counter + 1;
                                    }
                                    else
                                        counter++;
                                });
                                // 05 Jan 2021 oder
                                // 07 Feb 2021 oder
                                // 8 Mär 2021 oder
                                // 15 Apr 2021 oder
                                // 03 Mei 2021 oder
                                // 10 Jun 2021 oder
                                // 09 Jul 2021 oder
                                // 08 Aug 2021 oder
                                // 09 Sep 2021 oder
                                // 05 Okt 2021 oder
                                // 02 Nov 2021 oder
                                // 22 Dec 2021
                                if (Monat == 0)
                                {
                                    // The fallback compares the raw token case-sensitively against
                                    // fixed spellings, dots included, because these may differ
                                    // from the culture's own abbreviations.
                                    switch (zerlegtesDatum[1])
                                    {
                                        case "janv.":
                                        case "jan.":
                                            {
                                                Monat = 1;
                                                break;
                                            }

                                        case "févr.":
                                        case "feb.":
                                            {
                                                Monat = 2;
                                                break;
                                            }

                                        case "mars":
                                        case "mrt.":
                                            {
                                                Monat = 3;
                                                break;
                                            }

                                        case "apr.":
                                        case "avr.":
                                            {
                                                Monat = 4;
                                                break;
                                            }

                                        case "maj":
                                        case "mai":
                                        case "mei":
                                            {

                                                Monat = 5;
                                                break;
                                            }

                                        case "juni":
                                        case "juin":
                                        case "jun.":
                                            {
                                                Monat = 6;
                                                break;
                                            }

                                        case "juli":
                                        case "jul.":
                                        case "juil.":
                                            {
                                                Monat = 7;
                                                break;
                                            }

                                        case "aug.":
                                        case "août":
                                            {

                                                Monat = 8;
                                                break;
                                            }

                                        case "sep.":
                                        case "sept.":
                                            {
                                                Monat = 9;
                                                break;
                                            }

                                        case "okt.":
                                        case "oct.":
                                            {
                                                Monat = 10;
                                                break;
                                            }

                                        case "nov.":
                                            {
                                                Monat = 11;
                                                break;
                                            }

                                        case "déc.":
                                        case "dec.":
                                            {

                                                Monat = 12;
                                                break;
                                            }

                                        default:
                                            {
                                                // Resetting to 0 makes an unknown month token fail
                                                // the completeness check below.
                                                Monat = 0;
                                                break;
                                            }
                                    }
                                }
                            
                        
                                // A non-numeric year leaves Jahr at 0 and leads to the exception
                                // below.
                                int.TryParse(zerlegtesDatum[2], out Jahr);
                                break;
                            }
                        case "usw":
                            break;
                        default:
                            break;
                    }

                    // A zero in any part means that part was not found, so the method stops here
                    // rather than building a date from it.
                    if (Tag == 0 | Monat == 0 | Jahr == 0)
                        throw new Exception($"Neues Datum unvollstaendig: Tag:{Tag}, Monat:{Monat}, Jahr:{Jahr}. Uebergebenes Datum (String): {datumsstring}");

                    // The parts are rebuilt as "d.M.yyyy" and parsed with de-DE whatever the input
                    // culture; Tag 5, Monat 1, Jahr 2021 becomes "5.1.2021", which is 5 January
                    // 2021.
                    DateTime.TryParse($"{Tag}.{Monat}.{Jahr}", System.Globalization.CultureInfo.CreateSpecificCulture("de-de"), DateTimeStyles.None, out ziel);


                    // A failed TryParse writes MinValue into ziel, so impossible combinations such
                    // as day 31 in month 2 end up here.
                    if (ziel == DateTime.MinValue)
                    {
                        throw new Exception("Neues Datum konnte nicht erstellt werden. Datums-String: " + datumsstring);
                    }
                }
            }
        }

        /// <summary>
        /// Index 0 is January, so a month number needs minus 1 to index it.
        /// </summary>
        public static string[] MonatsNamenDeutsch { get; private set; } = { "Januar", "Februar", "März", "April", "Mai", "Juni", "Juli", "August", "September", "Oktober", "November", "Dezember" };
        /// <summary>
        /// Starts with Monday, matching the week methods above rather than the Sunday-first
        /// DayOfWeek enum.
        /// </summary>
        public static string[] WochentageDeutsch { get; private set; } = { "Montag", "Dienstag", "Mittwoch", "Donnerstag", "Freitag", "Sonnabend", "Sonntag" };

		/// <summary>
		/// Monday-first short forms, also used through GetWochenTagsKuerzel.
		/// </summary>
		public static string[] kuerzel = new string[] { "MO", "DI", "MI", "DO", "FR", "SA", "SO" };

		/// <summary>
		/// tag is 1-based with 1 for Monday, so 1 gives "MO" and 7 gives "SO"; 0 or 8 throws
		/// IndexOutOfRangeException. A (int)DayOfWeek value can't be passed directly because Sunday
		/// is 0 there.
		/// </summary>
		public static string GetWochenTagsKuerzel(int tag) => kuerzel[tag - 1];



		public const long TagDifferenzDefault = 15;

		public static (System.DateTime, System.DateTime) DatumZeitversetztAbrufen(long tageVersatz)
		{
			//wenn der parameter <0 ist dann wird trotzdem nur 0 genommen, ist also für ein datum auch default
			if (tageVersatz < 0) tageVersatz = 0;
			//nicht mehr als 31 tage möglich
			if (tageVersatz > 31) tageVersatz = 31;

			// Example: an offset of 40 is clamped to 31 and gives the day 31 days before now; the
			// time of day is dropped by the two constructors below.
			DateTime heute = System.DateTime.Now.AddDays(-tageVersatz);

			DateTime anfang = new System.DateTime(heute.Year, heute.Month, heute.Day, 0, 0, 0);
			// The end is 23:59:59 with zero milliseconds, and both values have
			// DateTimeKind.Unspecified.
			DateTime ende = new System.DateTime(heute.Year, heute.Month, heute.Day, 23, 59, 59);

			return (anfang, ende);
		}

		/// <summary>
		/// parsed is both input and output. For an empty rawDatum no parsing happens, so the value
		/// the caller passed in decides whether the DatumsTools fallback runs. The parser argument
		/// is only used to name the file in the error message.
		/// </summary>
		public static DateTime DatumParsen(string rawDatum, ref bool parsed, vFirmenZuParser parser, string kultur)
        {
            DateTime datum;
            if (!string.IsNullOrEmpty(rawDatum))
            {
                // The whitespace flags tolerate blanks before, between and after the date parts.
                // new CultureInfo throws for an unknown culture name.
                parsed = DateTime.TryParse(rawDatum, new CultureInfo(kultur), DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AllowInnerWhite | DateTimeStyles.AssumeLocal, out datum);
                if (!parsed) // fallback vor/nachkommelogik mixverwendungsabsicherung
                {
                    // The retry swaps the culture: kultur "en-US" falls back to "de-DE", and any
                    // other kultur, "de-DE" included, falls back to "en-US". This covers files
                    // that use the other day/month order.
                    var cult = string.Equals(kultur, "en-US", StringComparison.OrdinalIgnoreCase) ? "de-DE" : "en-US";
                    parsed = DateTime.TryParse(rawDatum, new CultureInfo(cult), DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AllowInnerWhite | DateTimeStyles.AssumeLocal, out datum);
                }
            }
            else
            {
                datum = DateTime.MinValue;
               
            }


            if (!parsed)
            {
                try
                {
                    // Last attempt through DatumsTools with the German convention. parsed is true
                    // only if a date later than MinValue came back.
                    datum = DatumsTools.TryParse(rawDatum, "de");
                    parsed = datum > DateTime.MinValue;
                }
                catch
                {
                    // parsed is set to false before throwing, so a caller that catches the
                    // exception still sees the failure through the ref parameter. The new
                    // exception carries the raw text and the source file name but not the inner
                    // exception.
                    parsed = false;
                    throw new Exception("Ungültiges Datum '" + rawDatum + "' in " + parser.AktuelleDatei.DateiNameOriginal + ". Zeile wird übersprungen.");
                }
            }

            return datum;
        }


    }

	/// <summary>
	/// Extension forms of the month and week helpers. Each one only calls the matching DatumsHelfer
	/// method, so time-of-day handling and the Monday-based week are the same as there.
	/// </summary>
	public static class DatumsErweiterungen
	{
		public static DateTime ErstenTagDesMonats(this System.DateTime dt) => DatumsHelfer.GetErstenTagDesMonats(dt);

		public static DateTime LetztenTagDesMonats(this System.DateTime dt) => DatumsHelfer.GetLetztenTagDesMonats(dt);

		public static System.DateTime WocheStartTag(this System.DateTime dt) => DatumsHelfer.GetWocheStartTag(dt);

		public static DateTime WocheEndeTag(this System.DateTime dt) => DatumsHelfer.GetWocheEndeTag(dt);

		public static System.DateTime WocheEndeArbeitsTag(this System.DateTime dt) => DatumsHelfer.GetWocheEndeArbeitsTag(dt);


	}


}
