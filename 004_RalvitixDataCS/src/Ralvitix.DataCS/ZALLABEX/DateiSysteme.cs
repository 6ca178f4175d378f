/*
 * Defines a file system entry with Name, Beschreibung and Url. Its Mandant_DateiSysteme collection
 * starts empty and holds this entry's link rows.
 */
using System.Collections.Generic;

namespace Ralvitix.DataCS.ZALLABEX
{
    using System.Collections.Generic;
    
    public partial class DateiSysteme
    {
        public DateiSysteme()
        {
            this.Mandant_DateiSysteme = new HashSet<Mandant_DateiSysteme>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        public string Url { get; set; }
    
        public virtual ICollection<Mandant_DateiSysteme> Mandant_DateiSysteme { get; set; }
    }
}
