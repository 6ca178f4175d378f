/*
 * One SuSa check rule over an account range in a chart, with a colour, priority and comment, plus
 * legal form conditions joined in with their names.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    using System;

    public class vSuSaPruefregeln
    {
        public long ID { get; set; }
        public long KontenrahmenID { get; set; }
        public Nullable<long> KontenrahmenAddisonID { get; set; }
        public string KontenrahmenName { get; set; }
        /// <summary>
        /// KontoVon and KontoBis bound the range of account numbers the rule covers, for example
        /// 4000 to 4999.
        /// </summary>
        public long KontoVon { get; set; }
        public long KontoBis { get; set; }
        public string Pruefung { get; set; }
        public long FarbeID { get; set; }
        public string Farbbezeichnung { get; set; }
        public Nullable<long> Farbcode { get; set; }
        public Nullable<long> Priorität { get; set; }
        public string Kommentar { get; set; }
        /// <summary>
        /// Pflichtpruefung is always set, while condition columns such as Priorität, RechtsformID
        /// and EURZulaessig are nullable and may be unset.
        /// </summary>
        public bool Pflichtpruefung { get; set; }
        public Nullable<long> AddMandantenID { get; set; }
        public Nullable<long> ErsatzFuerPruefung { get; set; }
        public string Gewinnermittlung { get; set; }
        public Nullable<long> RechtsformID { get; set; }
        public string Rechtsform { get; set; }
        public Nullable<bool> EURZulaessig { get; set; }
        public Nullable<long> GesellschaftsformID { get; set; }
        public string Gesellschaftsform { get; set; }
    }
}
