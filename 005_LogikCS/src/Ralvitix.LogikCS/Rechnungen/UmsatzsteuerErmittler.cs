using System;
using System.Collections.Generic;
using System.Linq;
using Ralvitix.ModelsCS.GlobalRalvitixApi;

namespace Ralvitix.LogikCS.Rechnungen
{
    /// <summary>
    /// Ermittlung des anzuwendenden Umsatzsteuersatzes eines Landes für einen
    /// Abrechnungszeitraum. Länder außerhalb der EU werden mit den Sätzen für
    /// Deutschland abgerechnet. Eine Satzänderung innerhalb des Zeitraums wird
    /// nicht unterstützt und erzeugt einen Fehler.
    /// </summary>
    public static class UmsatzsteuerErmittler
    {
        public static LandSteuer GetUmsatzsteuerSatz(
            RalvitixApi.Laender laenderApi, string landIso,
            DateTime startDatum, DateTime endDatum)
        {
            var land = laenderApi.GetLand(landIso).Result
                ?? throw new Exception($"Kein Land mit dem ISO-Code '{landIso}' gefunden.");

            if (land.EuLand != true)
            {
                var deutschland = laenderApi.GetLand("DE").Result;
                return FindSteuersatzInZeitraum(deutschland.LaenderSteuersaetze, startDatum, endDatum);
            }

            return FindSteuersatzInZeitraum(land.LaenderSteuersaetze, startDatum, endDatum);
        }

        internal static LandSteuer FindSteuersatzInZeitraum(
            List<LandSteuer> steuersaetze, DateTime startDatum, DateTime endDatum)
        {
            // Der gültige Eintrag ist der mit dem jüngsten DatumVon <= Beginn des Zeitraums.
            var beginDatum = steuersaetze
                .Where(x => x.DatumVon.GetValueOrDefault().Date <= startDatum.Date)
                .Max(x => x.DatumVon);

            var steuerEintrag = steuersaetze.First(x => x.DatumVon == beginDatum);

            // Der Eintrag muss den Zeitraum bis zum Ende vollständig abdecken.
            if (endDatum.Date > steuerEintrag.DatumBis?.Date)
            {
                throw new NotImplementedException("Umsatzsteuersatz-Änderungen innerhalb eines Abrechnungszeitraums werden aktuell nicht unterstützt.");
            }

            return steuerEintrag;
        }
    }
}
