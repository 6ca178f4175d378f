/*
 * Account kinds with fixed numeric values; Ohne (0) is the enum's default value.
 */
namespace Ralvitix.AddisonToKK.Models.Enumerations
{
    public enum KontoArt
    {        
        Debitoren = 2,
        Kreditoren = 3,
        Sachkonten = 1,
        Ohne = 0
    }
}
