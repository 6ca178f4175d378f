/*
 * Holds a client's number, short name and name; both strings start as null.
 */
namespace Ralvitix.AddisonToKK.Models
{
    public class Mandant
    {
        public int Nummer { get; set; } = default!;
        public string Kurzname { get; set; } = default!;
        public string Name { get; set; } = default!;
    }
}
