/*
 * An empty class in this namespace that declares no properties or methods.
 */
namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;

public class DatevProErloese
{
}
