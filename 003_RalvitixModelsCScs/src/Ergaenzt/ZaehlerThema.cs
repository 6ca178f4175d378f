namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    public class ZaehlerThema
    {
    }
}
