/*
 * Writes objects as separator-joined text rows appended to a file, with an optional header of
 * property names. SchreibeInDatei reads the runtime type of the first element and builds each row
 * from that type's public properties by reflection. It hands each row to Dateifinder.Speichern,
 * which reopens the file in append mode every time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralvitix.LogikCS.Tools
{
    public class CsvSchreiber
    {
        private string m_Seperator;
        private string m_Delimiter;
        public bool TrennzeichenFeldtrennerEntfernen { get; set; }
        public bool MitKopfzeile { get; set; }

        public string Seperator { get => m_Seperator; set => m_Seperator = value; }
        public string Delimiter { get => m_Delimiter; set => m_Delimiter = value; }

        public void SchreibeInDatei(Dateifinder DaFi, System.Collections.IEnumerable ObjListe)
        {
            var enumerator = ObjListe.GetEnumerator();
            // An empty collection writes nothing, not even a header; the first element must not be
            // null, and the collection is enumerated again below, so it must be re-enumerable.
            if (!enumerator.MoveNext()) return;
            Type tp = enumerator.Current.GetType();

            // Existing file content is kept, so each call adds another header.
            if (MitKopfzeile) ZeileSchreiben(DaFi, KopfzeilenWerte(tp));

            foreach (var obj in ObjListe) ZeileSchreiben(DaFi, ZeilenWerte(obj, tp));
        }

        private IEnumerable<string> KopfzeilenWerte(Type typ)
        {
            return typ.GetProperties().Select(p => p.Name).ToArray();
        }
        private void ZeileSchreiben(Dateifinder Ziel, IEnumerable<string> Werte)
        {
            List<string> results = new List<string>();
            foreach (var Wert in Werte)
            {
                string ProcString = Wert ?? string.Empty; //Null Fall berücksichtigen -> Leerstring zurückgeben
                if (TrennzeichenFeldtrennerEntfernen)
                {
                    // Removal runs only when the flag is set; otherwise embedded separators or
                    // delimiters are written unchanged.
                    if (!string.IsNullOrEmpty(m_Delimiter)) ProcString = ProcString.Replace(m_Delimiter, string.Empty);
                    if (!string.IsNullOrEmpty(m_Seperator)) ProcString = ProcString.Replace(m_Seperator, string.Empty);
                }
                results.Add(Feld(ProcString));
            }
            // Each row ends with CRLF.
            Ziel.Speichern(string.Join(m_Seperator, results) + "\r\n", true);
        }
        private IEnumerable<string> ZeilenWerte(object obj, Type typ)
        {
            // Null property values become empty fields, and other values use ToString, so numbers
            // and dates follow the current culture.
            return typ.GetProperties().Select(p => new { p, value = p.GetValue(obj, null) ?? string.Empty }).Select(a => a.value.ToString()).ToArray();
        }
        private string Feld(string wert)
        {
            return m_Delimiter + wert + m_Delimiter;
        }

        /// <summary>
        /// Parameterless construction gives separator ; and delimiter " with a header.
        /// </summary>
        public CsvSchreiber() : this(";")
        {
        }
        public CsvSchreiber(string Seperator = "~") : this(Seperator, "\"")
        {
        }
        public CsvSchreiber(string Seperator, string Feldbegrenzer)
        {
            MitKopfzeile = true;
            m_Seperator = Seperator;
            m_Delimiter = Feldbegrenzer;
            TrennzeichenFeldtrennerEntfernen = false;
        }
    }
}
