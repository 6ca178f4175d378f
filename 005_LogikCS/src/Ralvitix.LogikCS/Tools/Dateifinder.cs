using System;
using System.IO;
using System.Text;

namespace Ralvitix.LogikCS.Tools
{
    public class Dateifinder
    {
        private string m_Pfad;
        private Encoding m_Enc;
        public bool DateiExistiert { get { return File.Exists(m_Pfad); } }
        public string Pfad { get => m_Pfad; set => m_Pfad = value; }
        public Encoding Enc { get => m_Enc; set => m_Enc = value; }

        /// <summary>
        /// Ersetzt den Pfad mit den im Dictionary enthaltenen Platzhalter-Schlüsseln (den Keys).
        /// </summary>
        /// <param name="platzhalter">Dictionary mit den zu ersetzenden Platzhalter-Schlüsseln. So wird zum Beispiel aus "Hallo {zwei}" mit dem KeyValuePair {"{zwei}", "Welt"} der Text "Hallo Welt".</param>
        public void ErsetzePlatzhalter(System.Collections.Generic.Dictionary<string, string> platzhalter)
        {
            if (platzhalter is null) return;
            foreach (string platzhalterKey in platzhalter.Keys)
                m_Pfad = m_Pfad.Replace(platzhalterKey, platzhalter[platzhalterKey]);
        }

        public Dateifinder() { }

        public Dateifinder(string Pfad, Encoding Enc, System.Collections.Generic.Dictionary<string, string> platzhalter = null)
        {
            m_Pfad = Pfad;
            m_Enc = Enc;
            ErsetzePlatzhalter(platzhalter);
        }

        public string LeseZuString()
        {
            using (StreamReader leser = new StreamReader(m_Pfad, m_Enc))
            {
                return leser.ReadToEnd();
            }
        }

        public void Speichern(string Inhalt, bool Anhaengen)
        {
            StreamWriter StreamObject = new StreamWriter(m_Pfad, Anhaengen, m_Enc);
            StreamObject.Write(Inhalt);
            StreamObject.Close();
        }

        public StringReader LeseZuStream()
        {
            return new StringReader(LeseZuString());
        }
    }
}
