/*
 * Marked Obsolete, so its use draws a compiler warning; holds one booking with id, two dates,
 * employee id, stamp and presence flag.
 */
using System;

namespace Ralvitix.DataCS.Timas
{
    [Obsolete]
    public class timebooking
    {
        public long id { get; set; }
        public DateTime calcdate { get; set; }
        public DateTime editdate { get; set; }
        public long idemployee { get; set; }
        public DateTime stamp { get; set; }
        public bool anwesenheit { get; set; }
    }
}
