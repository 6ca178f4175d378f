/*
 * A join row that ties one Anwender to one SayHelloKategorien entry through AnwenderId and
 * SayHelloKategorieId, with a navigation for each.
 */
namespace Ralvitix.DataCS.ZALLABEX
{
    public partial class Anwender_SayHelloKategorien
    {
        public long Id { get; set; }
        public long AnwenderId { get; set; }
        public long SayHelloKategorieId { get; set; }
    
        public virtual Anwender Anwender { get; set; }
        public virtual SayHelloKategorien SayHelloKategorien { get; set; }
    }
}
