/*
 * Holds one point in time together with a presence flag.
 */
using System;

namespace Ralvitix.DataCS.Timas
{
    public class Zeiten
    {
        public DateTime Zeit { get; set; }
        public bool Anwesenheit { get; set; }
    }
}
