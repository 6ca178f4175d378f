namespace Ralvitix.ModelsCS.Schnittstellen
{
    /// <summary>
    /// Markierungs-Schnittstelle (keine Member)
    /// </summary>
    public interface IDataBaseLogik
    {
    }
}
