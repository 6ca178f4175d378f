/*
 * Plain holder for a firm's numeric Id and two name lines.
 */
namespace Ralvitix.AddisonToKK.Models
{
    public class Kanzlei
    {
        public int Id { get; set; } = 0;
        public string Name1 { get; set; } = string.Empty;
        public string Name2 { get; set; } = string.Empty;
    }
}
