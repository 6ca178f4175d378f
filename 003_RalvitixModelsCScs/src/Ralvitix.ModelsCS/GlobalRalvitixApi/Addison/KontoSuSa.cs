/*
 * Plain data holder with no logic: ids, string fields set to empty so they are never null on a new
 * instance, a short Wirtschaftsjahr, a byte KontoArt, a nullable EbWert, fourteen numbered Soll
 * and fourteen numbered Haben columns, and a LetzteAktualisierung timestamp.
 */
using System;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.Addison
{
    public class KontoSuSa
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public long FirmenKundenId { get; set; }
        public string FirmenNr { get; set; } = string.Empty;
        public string KundenNummer { get; set; } = string.Empty;
        public string KontoNummer { get; set; } = string.Empty;
        public string Kurzbezeichnung { get; set; } = string.Empty;
        public short Wirtschaftsjahr { get; set; }
        public byte KontoArt { get; set; }
        /// <summary>
        /// Nullable decimals, so a column with no value stays distinct from an explicit zero;
        /// nothing here derives one column from another or checks that they agree.
        /// </summary>
        public decimal? EbWert { get; set; }
        /// <summary>
        /// SollBis01 to SollBis14 and HabenBis01 to HabenBis14 are told apart only by name; code
        /// that walks the periods must address each property on its own, since there is no array or
        /// indexer.
        /// </summary>
        public decimal? SollBis01 { get; set; }
        public decimal? SollBis02 { get; set; }
        public decimal? SollBis03 { get; set; }
        public decimal? SollBis04 { get; set; }
        public decimal? SollBis05 { get; set; }
        public decimal? SollBis06 { get; set; }
        public decimal? SollBis07 { get; set; }
        public decimal? SollBis08 { get; set; }
        public decimal? SollBis09 { get; set; }
        public decimal? SollBis10 { get; set; }
        public decimal? SollBis11 { get; set; }
        public decimal? SollBis12 { get; set; }
        public decimal? SollBis13 { get; set; }
        public decimal? SollBis14 { get; set; }
        public decimal? HabenBis01 { get; set; }
        public decimal? HabenBis02 { get; set; }
        public decimal? HabenBis03 { get; set; }
        public decimal? HabenBis04 { get; set; }
        public decimal? HabenBis05 { get; set; }
        public decimal? HabenBis06 { get; set; }
        public decimal? HabenBis07 { get; set; }
        public decimal? HabenBis08 { get; set; }
        public decimal? HabenBis09 { get; set; }
        public decimal? HabenBis10 { get; set; }
        public decimal? HabenBis11 { get; set; }
        public decimal? HabenBis12 { get; set; }
        public decimal? HabenBis13 { get; set; }
        public decimal? HabenBis14 { get; set; }
        public DateTime LetzteAktualisierung { get; set; }
    }
}
