using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using Ralvitix.ModelsCS;
using Ralvitix.LogikCS.Exceptions;
using System;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;

namespace Ralvitix.LogikCS.BuchungsschluesselUndKonten
{
    public class Buchungsschluessel
    {

        private string _landSitz;
        private string _landSender;
        private string _landEmpfaenger;

        private bool _landSenderIstEu;
        private bool _landEmpfaengerIstEu;

        private bool _innerEuHandel;

        /// <summary>
        /// Prüft die Länder, ob Inner-EU-Handel vorhanden ist
        /// </summary>
        /// <param name="laenderListe"></param>
        public Buchungsschluessel(Laender laenderListe)
        {
            _landSitz = laenderListe.HaendlerLand.IsoCode2;
            _landSender = laenderListe.Lagerland.IsoCode2;
            _landEmpfaenger = laenderListe.EmpfaengerLand.IsoCode2;
            _landSenderIstEu = laenderListe.Lagerland.EuLand.Value;
            _landEmpfaengerIstEu = laenderListe.EmpfaengerLand.EuLand.Value;

            InnerCheckInnerEuHandel();
        }

        private void InnerCheckInnerEuHandel()
        {
            if(_landSitz.Equals(_landSender) && _landSitz.Equals(_landEmpfaenger))
            {
                _innerEuHandel = false;
            }else if(!_landEmpfaengerIstEu || !_landSenderIstEu)
            {
                _innerEuHandel = false;
            }
            else
            {
                _innerEuHandel = true;
            }
        }

        /// <summary>
        /// Gibt den DATEV-Buchungsschlüssel zurück
        /// Wenn kein spezifischer Schlüssel vorhanden ist, wird 0 zurückgegeben (Sonderbehandlung)
        /// </summary>
        /// <param name="belegDatum"></param>
        /// <param name="ustIdEmpfaenger"></param>
        /// <param name="steuersatz"></param>
        /// <returns></returns>
        public int GetBuchungsschluessel(DateTime belegDatum, string? ustIdEmpfaenger = null, 
            Steuersatz steuersatz = Steuersatz.Steuersatz_19_Prozent)
        {
            if (!_innerEuHandel) return 0;

            // Wenn Kunde USt-Id besitzt -> 0
            if (!string.IsNullOrEmpty(ustIdEmpfaenger))
            {
                return 0;
            }

            // Praxisbeispiel 1
            if(_landSitz.Equals(_landSender) && _landEmpfaengerIstEu)
            {
                return 240;
            }
            // Auktionsplattform versendet selber und die Ware wird erst im Empfängerland übernommen
            // Gutschrift an die Auktionsplattform, also umgekehrt wie Praxisbeispiel 1
            else if(!_landSitz.Equals(_landSender) && !_landSitz.Equals(_landEmpfaenger))
            {
                return 241;
            }
            // Auktionsplattform versendet nicht selber
            // Gutschrift an die Auktionsplattform, also umgekehrt wie Praxisbeispiel 1
            else if(_landEmpfaenger.Equals(_landSitz) && !_landSender.Equals(_landSitz))
            {
                return steuersatz == Steuersatz.Steuersatz_19_Prozent ? 286 : 285;
            }


            return 0;
        }

    }
}
