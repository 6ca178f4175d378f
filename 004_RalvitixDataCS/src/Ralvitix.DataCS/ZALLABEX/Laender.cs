/*
 * Entity for one country row holding codes, currency, an EU flag and nullable per-country account
 * numbers, plus collections of dependent rows such as Bundeslaender and tax rates. Four NotMapped
 * strings sit beside the mapped numeric columns and exist only in memory.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations.Schema;
    
    public class Laender
    {
        /// <summary>
        /// None of the four Add... properties is read from or written to the database. They are
        /// null after loading and carry values only if code assigns them, independently of OssSKR03
        /// and the other mapped numbers.
        /// </summary>
        [NotMapped]
        public string AddUnterKontoNummerSkr3
        {
            get;
            set;
        }

        [NotMapped]
        public string AddUnterKontoNummerSkr4
        {
            get;
            set;
        }

        [NotMapped]
        public string AddUnterkontoNummerNonOssSkr3
        {
            get;
            set;
        }

        [NotMapped]
        public string AddUnterkontoNummerNonOssSkr4
        {
            get;
            set;
        }

        public Laender()
        {
            this.Bundeslaender = new HashSet<Bundeslaender>();
            this.LaenderSteuersaetze = new HashSet<LaenderSteuersaetze>();
            this.Mandanten_Laender = new HashSet<Mandanten_Laender>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public string Locale { get; set; }
        public string Iso { get; set; }
        /// <summary>
        /// EuLand is nullable, so callers must treat null separately from false.
        /// </summary>
        public Nullable<bool> EuLand { get; set; }
        public string WaehrungIso4217 { get; set; }
        public string LaenderkuerzelAddison { get; set; }
        public string LaenderkuerzelAddisonSteuerlich { get; set; }
        /// <summary>
        /// These four columns are nullable ints, so a country without a stored number yields null
        /// rather than 0.
        /// </summary>
        public Nullable<int> OssSKR03 { get; set; }
        public Nullable<int> OssSKR04 { get; set; }
        public Nullable<int> NonOssUnterkontoSKR03 { get; set; }
        public Nullable<int> NonOssUnterkontoSKR04 { get; set; }
        public Nullable<int> NonOssDebitor { get; set; }
        public string Synonyme { get; set; }
        public string UmsatzsteuerIdPattern { get; set; }

        public virtual ICollection<Bundeslaender> Bundeslaender { get; set; }
        public virtual ICollection<LaenderSteuersaetze> LaenderSteuersaetze { get; set; }
        public virtual ICollection<Mandanten_Laender> Mandanten_Laender { get; set; }
    }
}
