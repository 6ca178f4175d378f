/*
 * Holds one numeric value for a date, an employee id and a status id.
 */
using System;

namespace Ralvitix.DataCS.Timas
{
    public class statusvalue
    {
        public DateTime datum { get; set; }
        public long idemployee { get; set; }
        public long idstatus { get; set; }
        public long value { get; set; }
    }
}
