/*
 * Writes a list of objects to a CSV file by reflecting over each element's public properties, with
 * semicolon as the default separator. Both writers build the whole text in memory first. They add
 * an optional header row taken from the first element, then one row per element, and cut the
 * trailing separator from every row. The text is then written at once as UTF-8 with a byte order
 * mark, overwriting any existing file. Column names come from CsvHeaderAttribute where it is set.
 * An empty list writes no file and returns false.
 */
using Ralvitix.ModelsCS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace Ralvitix.LogikCS.Tools
{
    public class CsvTools
    {
        /// <summary>
        /// Uses the attribute's SpaltenName when the property carries one with non-empty text, and
        /// otherwise falls back to the plain property name.
        /// </summary>
        private static string GetSpaltenName(PropertyInfo eigenschaft)
        {
            CsvHeaderAttribute attribut = Attribute.GetCustomAttribute(eigenschaft, typeof(CsvHeaderAttribute)) as CsvHeaderAttribute;
            return attribut is null || string.IsNullOrEmpty(attribut.SpaltenName) ? eigenschaft.Name : attribut.SpaltenName;
        }
        /// <summary>
        /// Each element's runtime type decides its columns, so elements of different types give
        /// rows of different shape. With invarianteZahlen set, decimal, double and float use the
        /// invariant culture, so 1234.5 is written as "1234.5" and not as a culture-specific
        /// "1234,5".
        /// </summary>
        public static async Task<bool> SchreibeCsvAsync(List<object> liste, string pfad, bool mitHeader = true, string trenner = ";", bool invarianteZahlen = false)
        {
            dynamic dynamischeListe = ((dynamic)liste);
            if (dynamischeListe.Count == 0) return false;

            StringBuilder csvContainer = new StringBuilder();

            if (mitHeader)
            {
                // The loop only reads the first element to build the header, then breaks.
                foreach (dynamic listenMember in dynamischeListe)
                {
                    string line = string.Empty;
                    foreach (var eigenschaft in listenMember.GetType().GetProperties())
                    {
                        line += GetSpaltenName(eigenschaft) + trenner;
                    }
                    // For separator ";" and properties Name and Alter, "Name;Alter;" (11 chars) is
                    // cut to its first 10, "Name;Alter".
                    csvContainer.AppendLine(line.Substring(0, line.Length - trenner.Length)); //letztes Trennzeichen am Zeilenende muss raus
                    break;
                }
            }

            foreach (dynamic listenMember in dynamischeListe)
            {
                string line = string.Empty;
                foreach (var eigenschaft in listenMember.GetType().GetProperties())
                {
                    string wert = string.Empty;
                    object wertObj = eigenschaft.GetValue(listenMember);
                    // A null value leaves an empty cell, but its separator is still kept.
                    if (wertObj is not null)
                    {
                        // DateTime.MinValue counts as no date and gives an empty cell. Other dates
                        // are written as year-month-day only, without the time.
                        if (wertObj is System.DateTime dt) wert = dt == System.DateTime.MinValue ? string.Empty : dt.ToString("yyyy-MM-dd");
                        else if (invarianteZahlen && (wertObj is decimal || wertObj is double || wertObj is float))
                            wert = ((System.IFormattable)wertObj).ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                        else wert = wertObj.ToString().Replace(trenner, " "); // Schutz gegen gemogelte Trennzeichen in den Inhalten
                    }
                    line += wert + trenner;
                }
                csvContainer.AppendLine(line.Substring(0, line.Length - trenner.Length)); //letztes Trennzeichen am Zeilenende muss raus
            }

            // Datei schreiben
            if (csvContainer.Length > 0)
            {
                using (StreamWriter textAusgabe = new StreamWriter(pfad, false, new UTF8Encoding(true)))
                {
                    try
                    {
                        await textAusgabe.WriteAsync(csvContainer.ToString());
                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        // Write errors are rethrown as a plain Exception whose message joins the
                        // original and inner messages. The original exception type and stack trace
                        // are not kept.
                        throw new System.Exception(ex.Message + ex.InnerException?.Message);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gives the same output as SchreibeCsvAsync but has no invariant-number option. Header
        /// columns without an attribute name use the property name in upper case, so Alter becomes
        /// ALTER. The write awaits with ConfigureAwait(false).
        /// </summary>
        public static async Task<bool> SchreibeCsv<T>(List<T> liste, string pfad, bool mitHeader = true, string trenner = ";")
        {
            dynamic dynamischeListe = ((dynamic)liste);

            if (dynamischeListe.Count == 0) return false;

            StringBuilder csvContainer = new StringBuilder();

            if (mitHeader)
            {
                foreach (dynamic listenMember in dynamischeListe)
                {
                    string line = string.Empty;
                    foreach (PropertyInfo eigenschaft in listenMember.GetType().GetProperties())
                    {
                        CsvHeaderAttribute attribut = (CsvHeaderAttribute)Attribute.GetCustomAttribute(eigenschaft, typeof(CsvHeaderAttribute));
                        line += (attribut is null || string.IsNullOrEmpty(attribut.SpaltenName) ? eigenschaft.Name.ToUpper() : attribut.SpaltenName) + trenner;
                    }
                    csvContainer.AppendLine(line.Substring(0, line.Length - trenner.Length)); //letztes Trennzeichen am Zeilenende muss raus
                    break;
                }
            }

            foreach (dynamic listenMember in dynamischeListe)
            {
                string line = string.Empty;
                // Columns come from each element's own runtime type, not from T.
                foreach (PropertyInfo eigenschaft in listenMember.GetType().GetProperties())
                {
                    string wert = string.Empty;
                    object wertObj = eigenschaft.GetValue(listenMember);
                    if (wertObj is not null)
                    {
                        if (wertObj is System.DateTime dt) wert = dt == System.DateTime.MinValue ? string.Empty : dt.ToString("yyyy-MM-dd");
                        else wert = wertObj.ToString().Replace(trenner, " "); // Schutz gegen gemogelte Trennzeichen in den Inhalten
                    }
                    line += wert + trenner;
                }
                csvContainer.AppendLine(line.Substring(0, line.Length - trenner.Length)); //letztes Trennzeichen am Zeilenende muss raus
            }

            // Datei schreiben
            if (csvContainer.Length > 0)
            {
                using (StreamWriter textAusgabe = new StreamWriter(pfad, false, new UTF8Encoding(true)))
                {
                    try
                    {
                        await textAusgabe.WriteAsync(csvContainer.ToString()).ConfigureAwait(false);
                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        throw new System.Exception(ex.Message + ex.InnerException?.Message);
                    }
                }
            }
            return false;
        }
    }
}
