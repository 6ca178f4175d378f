/*
 * Describes one catalogue entry for an uploaded file: title, file name, category, visibility and
 * uploader name. Its GalerieBilderMap collection starts empty and links the entry to galleries.
 */
using System;
using System.Collections.Generic;

namespace Ralvitix.DataCS.ZALLABEX
{
    using System;
    using System.Collections.Generic;
    
    public partial class BilderKatalog
    {
        public BilderKatalog()
        {
            this.GalerieBilderMap = new HashSet<GalerieBilderMap>();
        }
    
        public long Id { get; set; }
        public string Title { get; set; }
        public string Filename { get; set; }
        public System.DateTime UploadDate { get; set; }
        /// <summary>
        /// UploadDate is required, while a null ExpirationDate means no expiry is stored. SortId is
        /// a float, so an entry can be placed between two others, for example 1.5 between 1 and 2.
        /// </summary>
        public Nullable<System.DateTime> ExpirationDate { get; set; }
        public string Category { get; set; }
        public float SortId { get; set; }
        public bool Visible { get; set; }
        public string Username { get; set; }
    
        public virtual ICollection<GalerieBilderMap> GalerieBilderMap { get; set; }
    }
}
