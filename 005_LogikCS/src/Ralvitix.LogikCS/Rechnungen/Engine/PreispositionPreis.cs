using System.Collections.Generic;
using Ralvitix.ModelsCS.GlobalRalvitixApi;

namespace Ralvitix.LogikCS.Rechnungen.Engine
{
    /// <summary>
    /// Die Preisdaten, die zu einer Preisposition gehoeren. Je nach <see cref="PreisRegelTyp"/> sind nur
    /// bestimmte Felder belegt: Staffeln nutzen <see cref="Staffelzeilen"/> (plus optional Ueberhangmodell),
    /// Stueckpreis und Pauschale nutzen <see cref="Einzelpreis"/>.
    /// </summary>
    public sealed class PreispositionPreis
    {
        /// <summary>
        /// Einzelpreis fuer Stueckpreis- und Pauschalpositionen (netto).
        /// </summary>
        public decimal? Einzelpreis { get; }

        /// <summary>
        /// Schrittgroesse des Staffelueberhangs.
        /// </summary>
        public int? UeberhangSchrittgroesse { get; }

        /// <summary>
        /// Preis je Schritt im Staffelueberhang.
        /// </summary>
        public decimal? UeberhangPreis { get; }

        /// <summary>
        /// Staffelzeilen.
        /// </summary>
        public List<PreislistenZeile> Staffelzeilen { get; }

        /// <summary>
        /// Every field is optional, and a null means "not used by this rule type". The constructor
        /// does not check that the fields match the rule type.
        /// </summary>
        public PreispositionPreis(decimal? einzelpreis = null, int? ueberhangSchrittgroesse = null,
            decimal? ueberhangPreis = null, List<PreislistenZeile> staffelzeilen = null)
        {
            Einzelpreis = einzelpreis;
            UeberhangSchrittgroesse = ueberhangSchrittgroesse;
            UeberhangPreis = ueberhangPreis;
            // A missing list becomes an empty one. Passing that list to PackageTierRegel throws,
            // so a tier position without rows fails when its rule is built.
            Staffelzeilen = staffelzeilen ?? new List<PreislistenZeile>();
        }
    }
}
