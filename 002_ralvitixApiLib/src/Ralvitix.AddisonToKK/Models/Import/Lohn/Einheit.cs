/*
 * Unit record with a 64-bit Id and a text Bezeichnung.
 */
using Ralvitix.AddisonToKK.Logik;
using System;

namespace Ralvitix.AddisonToKK.Models.Import.Lohn
{
    public class Einheit
    {
        public Int64 Id { get; set; }
        public String Bezeichnung { get; set; }
    }
}
