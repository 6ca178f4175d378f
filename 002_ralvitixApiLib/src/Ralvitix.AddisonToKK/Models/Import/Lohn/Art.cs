/*
 * Wage type record whose Id is required, while EinheitId is nullable, so a record may carry no
 * unit reference at all.
 */
using Ralvitix.AddisonToKK.Logik;
using System;

namespace Ralvitix.AddisonToKK.Models.Import.Lohn
{
    public class Art
    {
        public Int64 Id { get; set; }
        public String Name { get; set; }
        public String Beschreibung { get; set; }
        public String Konto { get; set; }
        public Int64? EinheitId { get; set; }
        public String Wert { get; set; }
    }
}
