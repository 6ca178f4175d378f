using System.Threading.Tasks;
using Newtonsoft.Json;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi;

namespace Ralvitix.LogikCS.RalvitixApi
{
    /// <summary>Warteschlange der Ralvitix-Api: abgerufene Import-Dateien und ihre Belege registrieren.</summary>
    public class Warteschlangen : ApiBasis, IManuellerAbrufWarteschlangenZugriff
    {
        public Warteschlangen(LoginDaten loginDaten) : base(loginDaten) { }

        public async Task<long> AddApiWarteschlangeAsync(WarteschlangenEintrag eintrag)
        {
            using var result = await GenerischerHttpRequest(ApiUrl + "AddApiWarteschlange", "POST", eintrag).ConfigureAwait(false);
            if (result.IsSuccessStatusCode) return JsonConvert.DeserializeObject<long>(await result.Content.ReadAsStringAsync().ConfigureAwait(false));
            LastError.Message = await result.Content.ReadAsStringAsync().ConfigureAwait(false);
            LastError.StatusCode = (decimal)result.StatusCode;
            return 0;
        }

        public async Task<bool> RegisterBelegAsync(WarteschlangenBelege beleg)
        {
            using var result = await GenerischerHttpRequest(ApiUrl + "RegisterBeleg", "POST", beleg).ConfigureAwait(false);
            if (result.IsSuccessStatusCode) return true;
            LastError.Message = await result.Content.ReadAsStringAsync().ConfigureAwait(false);
            LastError.StatusCode = (decimal)result.StatusCode;
            return false;
        }
    }
}
