/*
 * Its one method returns nothing, so implementers keep what they read.
 */
namespace Ralvitix.ModelsCS.Import.Schnittstellen
{
    public interface IReaderBase
    {
        void InnerReadFromFile();
    }
}
