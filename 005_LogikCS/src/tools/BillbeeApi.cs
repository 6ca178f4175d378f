using Newtonsoft.Json;

namespace Ralvitix.LogikCS.Tools
{
    public partial class BillbeeApi
    {
    }
}
