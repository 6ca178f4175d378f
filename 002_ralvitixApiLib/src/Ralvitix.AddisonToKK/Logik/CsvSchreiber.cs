using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Ralvitix.AddisonToKK.Logik
{
    /// <summary>
    /// Hilsklasse zum Schreiben beliebiger Objekte in eine CSV/Textdatei.
    /// </summary>
    public class CsvSchreiber
    {
        /// <summary>
        /// Soll in die Textdatei der Header geschrieben werden? (Kopfzeile mit Feldnamen)
        /// </summary>
        public bool IncludeHeader = false;

        /// <summary>
        /// Trennzeichen zwischen den Spalten/Werten.
        /// </summary>
        public string SpaltenTrenner = "~";

        /// <summary>
        /// Sollen Erweiterungszeichen verwendet werden? Objektwerte werden ggf. in Spaltentrennzeichen
        /// vom Text eingeschlossen.
        /// </summary>
        public bool UseQuotes = true;

        /// <summary>
        /// Diese Methode verarbeitet die <see cref="IEnumerable{T}"/> als Listen und schreibt die Eigenschaftswerte für jedes Objekt als neue Zeile in die Datei.
        /// </summary>
        /// <typeparam name="T">Typ des Objekts. Beliebig, aber mit <see cref="IEnumerable{T}"/> übergeben. Zusätzlich werden Erweiterungszeichen zum korrekten Parsen verwendet (optional).</typeparam>
        /// <param name="filePath">Pfad zur Textdatei.</param>
        /// <param name="data">Werte-</param>
        public void SchreibeDatei<T>(string filePath, IEnumerable<T> data)
        {
            var props = typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.IsDefined(typeof(System.ComponentModel.DataAnnotations.DisplayAttribute), true))
                .OrderBy(p => p.GetCustomAttribute<System.ComponentModel.DataAnnotations.DisplayAttribute>(true).Order).ToArray();

            using (StreamWriter sw = new StreamWriter(filePath, false, Encoding.UTF8))
            {
                if (IncludeHeader)
                {
                    sw.WriteLine(string.Join(SpaltenTrenner, props.Select(p => ValueToString(p.Name))));
                }
                foreach (T item in data)
                {
                    var values = props.Select(p =>
                    {
                        var value = p.GetValue(item);
                        return ValueToString(value);
                    });
                    sw.WriteLine(string.Join(SpaltenTrenner, values));
                }
                sw.Flush();
            }
        }

        private string ValueToString(object value)
        {
            if (UseQuotes)
            {
                return String.Format("\"{0}\"", value ?? string.Empty);
            }
            else
            {
                return value?.ToString() ?? string.Empty;
            }
        }
    }
}
