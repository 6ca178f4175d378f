/*
 * GetStammdaten returns void, so any fetched data stays in the implementer.
 */
namespace Ralvitix.ModelsCS.Schnittstellen
{
    public interface IStammdaten
    {
        void GetStammdaten();
    }
}
