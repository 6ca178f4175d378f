/*
 * Holds one account record for an import: Satzart is always "K", and the four other fields are
 * settable. The Display attributes give each column a name and an Order from 0 to 4, and the
 * interface's Satzart is answered through the public property.
 */
using Ralvitix.ModelsCS.Schnittstellen;
using System.ComponentModel.DataAnnotations;

namespace Ralvitix.ModelsCS.Addison
{
    public class AddisonSachkontoSatz : IAddisonImportSatz
    {
        #region t_Konten (als KST) | A_SachKonto

        /// <summary>
        /// Backing field for KONTENART; it stays 0 until a value is set.
        /// </summary>
        private int _KONTENART;

        /// <summary>
        /// 1-35 | Kst
        /// </summary>
        [Display(Name = "SATZART", Order = 0)]
        public string IAddisonImportSatz_Satzart
        {
            // Constant with no setter, so every instance reports record type "K".
            get { return "K"; }
        }

        /// <summary>
        /// 1-35 | Kst
        /// </summary>
        [Display(Name = "SATZART", Order = 0)]
        string IAddisonImportSatz.Satzart
        {
            // Delegates to the public property so both views always return the same value.
            get { return IAddisonImportSatz_Satzart; }
        }

        /// <summary>
        /// 3-8 | Kst
        /// </summary>
        [Display(Name = "KONTO", Order = 1)]
        public string KONTO { get; set; }

        /// <summary>
        /// 2-20 | Kst
        /// </summary>
        [Display(Name = "BEZEICHNUN", Order = 2)]
        public string BEZEICHNUNG { get; set; }

        /// <summary>
        /// 2-10 | Kst
        /// </summary>
        [Display(Name = "KURZBEZ", Order = 3)]
        public string KURZBEZ { get; set; }

        /// <summary>
        /// 1-35 | Kst
        /// </summary>
        [Display(Name = "KONTENART", Order = 4)]
        public int KONTENART { get { return _KONTENART; } set { _KONTENART = value; } }
        #endregion
    }
}
