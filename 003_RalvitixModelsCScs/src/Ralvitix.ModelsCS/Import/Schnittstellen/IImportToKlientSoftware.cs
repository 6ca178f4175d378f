/*
 * Declares two parameterless void steps for importers, Init and Import.
 */
namespace Ralvitix.ModelsCS.Import.Schnittstellen
{
    public interface IImportToKlientSoftware
    {
        void Init();
        void Import();
    }
}
