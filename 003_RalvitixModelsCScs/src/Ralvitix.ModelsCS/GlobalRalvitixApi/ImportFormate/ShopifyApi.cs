/*
 * Declares an empty class with no members or JSON mappings.
 */
using Newtonsoft.Json;


namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
    public class ShopifyApi
    {

    }
}
