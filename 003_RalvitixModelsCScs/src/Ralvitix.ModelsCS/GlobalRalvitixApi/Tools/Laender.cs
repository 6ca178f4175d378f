namespace Ralvitix.ModelsCS.GlobalRalvitixApi.Tools
{
    /// <summary>
    /// Die Länder eines Umsatzes: Sitz des Händlers, Lager (Versand), Empfänger und Lieferung
    /// </summary>
    public class Laender
    {
        public Land HaendlerLand { get; set; } = new Land();
        public Land Lagerland { get; set; } = new Land();
        public Land EmpfaengerLand { get; set; } = new Land();
        public Land LieferLand { get; set; } = new Land();
    }
}
