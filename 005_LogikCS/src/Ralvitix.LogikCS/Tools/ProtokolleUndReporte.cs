/*
 * Writes a plain-text log file into a folder, named from the current timestamp and the protocol
 * kind. Both public overloads only choose the displayed name and its label, then delegate to the
 * private builder. The builder creates the folder if needed and lays out a header block, the given
 * log text between two 120-dash separator lines, and a footer with the current year. It writes the
 * file and returns just the file name.
 */
using System;
using System.Linq;
using System.Net.Mail;
using System.Text;
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using System.IO;

namespace Ralvitix.LogikCS.Tools
{
    public class ProtokolleUndReporte
    {

        /// <summary>
        /// Shows the company's Name after the "Firma:" label.
        /// </summary>
        public static string GeneriereLogbuchDatei(Firmen firma, string ablagePfad, StringBuilder logTexte, GlobalApiFirmenProtokollArt art)
        {
            return InnerGeneriereProtokoll(firma.Name, ablagePfad, logTexte, art, true);
        }


        /// <summary>
        /// Joins first and last name with one space, e.g. "Anna" and "Berg" give "Anna Berg", shown
        /// after the "Anw.:" label.
        /// </summary>
        public static string GeneriereLogbuchDatei(KaConnectWebUser webUser, string ablagePfad, StringBuilder logTexte, GlobalApiFirmenProtokollArt art)
        {
            return InnerGeneriereProtokoll(webUser.Vorname + " " + webUser.Nachname, ablagePfad, logTexte, art, false);
        }

        private static string InnerGeneriereProtokoll(string anwenderName, string ablagePfad, StringBuilder logTexte, GlobalApiFirmenProtokollArt art, bool istFirma)
        {
            // The folder is created first so that WriteAllText does not fail on a missing
            // directory.
            if (!Directory.Exists(ablagePfad)) Directory.CreateDirectory(ablagePfad);
            string trenner;
            int iTextLaenge = 120;
            trenner = string.Concat(Enumerable.Repeat("-", iTextLaenge));
            // Logfile sammelt alle Einträge bis zum Ende
            string dateiName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + string.Format("_Logbuch_{0}.txt", art);

            StringBuilder sBuffer = new StringBuilder();
            sBuffer.AppendLine();
            sBuffer.AppendLine("Protokoll-Datei");
            sBuffer.AppendLine();
            // The month name and the time come from the current culture.
            sBuffer.AppendLine(string.Format("Datum: {0:dd. MMMM yyyy, HH:mm:ss} Uhr", DateTime.Now));
            if (istFirma) sBuffer.AppendLine("Firma: " + anwenderName);
            else sBuffer.AppendLine("Anw.:  " + anwenderName);
            sBuffer.AppendLine(string.Format("Thema: {0}", art));
            sBuffer.AppendLine("Datei: " + dateiName);
            sBuffer.AppendLine();
            sBuffer.AppendLine(trenner);
            sBuffer.AppendLine();
            sBuffer.AppendLine(logTexte.ToString());
            sBuffer.AppendLine(trenner);
            sBuffer.AppendLine(string.Format("KaConnect, Copyright © {0} ralvitix IT & service gmbh.", DateTime.Now.Year));
            sBuffer.AppendLine();
            // WriteAllText replaces an existing file, so two calls of the same kind within one
            // second write to the same name and the later one wins.
            System.IO.File.WriteAllText(Path.Combine(ablagePfad, dateiName), sBuffer.ToString());
            // Only the bare file name is returned, so callers combine it with ablagePfad to get
            // the full path.
            return dateiName;
        }
    }
}
