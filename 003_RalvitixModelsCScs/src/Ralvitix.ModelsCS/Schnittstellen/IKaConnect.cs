/*
 * Pairs a bool-returning CheckIncomingFiles with a void, parameterless Verarbeitung.
 */
namespace Ralvitix.ModelsCS.Schnittstellen
{
    public interface IKaConnect
    {
        bool CheckIncomingFiles();
        void Verarbeitung();
    }
}
