/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    public class RealKauflandApi
    {
        public RealKauflandApi()
        {
        }
    }
}
