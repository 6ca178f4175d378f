/*
 * Implementers expose Satzart only through a getter, since no setter is declared.
 */
namespace Ralvitix.ModelsCS.Schnittstellen
{
    public interface IAddisonImportSatz
    {
        string Satzart { get; }
    }
}
