/*
 * Defines a cloud account entity with login text, behaviour flags, an ArchivTage count and an
 * ImportPause timestamp. The constructor starts the CloudUeberwachung and Mandanten_CloudAccount
 * collections as empty HashSets, so rows can be added to a new account straight away.
 */
using System;
using System.Collections.Generic;

namespace Ralvitix.DataCS.ZALLABEX
{
    using System;
    using System.Collections.Generic;
    
    public partial class CloudAccounts
    {
        public CloudAccounts()
        {
            this.CloudUeberwachung = new HashSet<CloudUeberwachung>();
            this.Mandanten_CloudAccount = new HashSet<Mandanten_CloudAccount>();
        }
    
        public long Id { get; set; }
        public string Login { get; set; }
        public string DisplayName { get; set; }
        public string PasswortInitial { get; set; }
        public string MailAdresse { get; set; }
        public bool LinuxAccount { get; set; }
        public bool LoginMitPasswort { get; set; }
        public bool CloudToSftp { get; set; }
        public int ArchivTage { get; set; }
        /// <summary>
        /// ImportPause is a non-nullable DateTime, so an unset value is DateTime.MinValue, not
        /// null. Any comparison with the current time treats that value as long past.
        /// </summary>
        public System.DateTime ImportPause { get; set; }
        public bool IstOnBoarding { get; set; }
        public bool IstOffBoarding { get; set; }
        public bool Status { get; set; }
    
        public virtual ICollection<CloudUeberwachung> CloudUeberwachung { get; set; }
        public virtual ICollection<Mandanten_CloudAccount> Mandanten_CloudAccount { get; set; }
    }
}
