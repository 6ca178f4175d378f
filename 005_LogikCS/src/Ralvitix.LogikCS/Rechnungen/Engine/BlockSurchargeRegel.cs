namespace Ralvitix.LogikCS.Rechnungen.Engine
{
    /// <summary>
    /// Überhangmodell: Sobald die Menge die größte Staffelzeile überschreitet, wird ab da jede
    /// angefangene Schrittgröße zum Blockpreis abgerechnet. Reicht die Menge nicht in die
    /// Überhangzeile hinein, ist diese Regel wirkungslos.
    /// </summary>
    public sealed class BlockSurchargeRegel : IPreisRegel
    {
        private readonly decimal _grenze;
        private readonly int     _schrittgroesse;
        private readonly decimal _preisJeBlock;

        public string Bezeichnung { get; }

        public BlockSurchargeRegel(decimal grenze, int schrittgroesse, decimal preisJeBlock, string bezeichnung)
        {
            _grenze         = grenze;
            _schrittgroesse = schrittgroesse;
            _preisJeBlock   = preisJeBlock;
            Bezeichnung     = bezeichnung ?? string.Empty;
        }

        public PreisRegelErgebnis Berechne(decimal menge)
        {
            if (_schrittgroesse < 1) return null;          // defensiv: keine Division durch null
            if (menge <= _grenze) return null;             // Menge bleibt in der Staffel

            decimal ueberhang = menge - _grenze;
            // Every started block is billed. With a limit of 1,000 and a step of 500, 1,201 gives
            // an overhang of 201 and 1 block, and 1,501 gives 2 blocks.
            decimal bloecke   = System.Math.Ceiling(ueberhang / _schrittgroesse);

            // With an overhang above 0 and a step of at least 1, the ceiling is at least 1. This
            // check only guards the result.
            if (bloecke <= 0m) return null;

            return new PreisRegelErgebnis(
                ueberhang,
                bloecke,
                _preisJeBlock,
                $"{Bezeichnung} (je angefangene {_schrittgroesse:N0})",
                ""); // Überhang referenziert bewusst keine Staffelzeile.
        }
    }
}
