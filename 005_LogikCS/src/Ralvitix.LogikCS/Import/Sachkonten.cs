/*
 * Passes the Mandant, Kontenrahmen ID and country unchanged to the Importkonten base, adding no
 * behaviour of its own.
 */
using Ralvitix.DataCS.ZALLABEX;

namespace Ralvitix.LogikCS.Import
{
    public class Sachkonten : Importkonten
    {
        public Sachkonten(Mandanten Mandant, long KontenrahmenID, Laender Sitzland_Mandant) : base(Mandant, KontenrahmenID, Sitzland_Mandant)
        {
        }
        /// <summary>
        /// Reads the Kontenrahmen ID from Mandant, so a null Mandant throws here.
        /// </summary>
        public Sachkonten(Mandanten Mandant, Laender Sitzland_Mandant) : this(Mandant, Mandant.KontenrahmenId, Sitzland_Mandant)
        {
        }
    }
}
