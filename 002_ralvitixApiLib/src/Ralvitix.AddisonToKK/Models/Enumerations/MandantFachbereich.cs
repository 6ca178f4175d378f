/*
 * Client department areas numbered 0 to 8 in declared order; an uninitialised value reads as ohne
 * (0).
 */
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.AddisonToKK.Models.Enumerations
{
    public enum MandantFachbereich
    {
        ohne = 0,
        Hauptansprechpartner = 1,
        Fibu = 2,
        Lohn = 3,
        Bilanz = 4,
        BetrieblicheSteuern = 5,
        PrivateSteuern = 6,
        Steuerberatung = 7,
        Sonstiges = 8
    }
}
