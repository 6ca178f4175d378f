/*
 * Counting topics with explicit values; none is 0, so the default value matches no member.
 */
namespace Ralvitix.AddisonToKK.Models.Enumerations
{
    public enum LizenzServerZaehlThema
    {
        buchung = 5,
        beleg = 4,
        lohn = 3,
        konverterNachDatev = 6,
        ohneBerechnung = 10,
        KaConnectDienst = 11 
    }
}
