using System;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    /// <summary>
    /// Wirtschaftsjahr eines Firmenkunden (FirmenKunden/GetWirtschaftsjahre, Teil von FirmenKundenStammdatenReturn);
    /// Felder wie Tabelle FirmenKundenStammdatenWirtschaftsjahre
    /// </summary>
    public class WirtschaftsjahrReturn
    {
        public long Id { get; set; }
        public long FirmenKundenStammdatenId { get; set; }
        public DateTime Start { get; set; }
        public DateTime Ende { get; set; }
        public int Kontenrahmen { get; set; }
    }

    /// <summary>
    /// Wirtschaftsjahr anlegen/ändern (FirmenKunden/SetWirtschaftsjahr, UpdateWirtschaftsjahr);
    /// Felder wie Tabelle FirmenKundenStammdatenWirtschaftsjahre
    /// </summary>
    public class WirtschaftsjahrRequest
    {
        public long Id { get; set; }
        public long FirmenKundenStammdatenId { get; set; }
        public DateTime Start { get; set; }
        public DateTime Ende { get; set; }
        public int Kontenrahmen { get; set; }
    }
}
