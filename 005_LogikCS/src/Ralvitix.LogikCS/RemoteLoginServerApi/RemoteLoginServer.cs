/*
 * Wraps a remote user API at the server's base URL, checking once at construction that the URL
 * answers. Every request is a POST with an empty JSON body, and all data travels in request
 * headers. CreateAccount sends the account command and, when the response status number is 18 or
 * 19, calls CreateSshKey with the same credentials and cloud size and returns that result. Both
 * methods return null when the HTTP status is not a success or the response deserializes to null.
 */
using Ralvitix.LogikCS.Exceptions;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.RemoteLoginServerApi;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Ralvitix.LogikCS.RemoteLoginServerApi
{
    public class RemoteLoginServer
    {
        private RemoteServer _server;
        private bool _serverIsOnline;

        public RemoteLoginServer(RemoteServer server)
        {
            _server = server;
            // Blocks the constructor until the check ends; an unreachable URL throws, so no
            // instance ever exists for an offline server.
            _serverIsOnline = NetzwerkUndComputer.CheckUrlAsync(_server.BasisUrlUserApi, 1000).Result;
            if (!_serverIsOnline)
                throw new NetzwerkException(_server.BasisUrlUserApi + " in " + GetType().Namespace + " nicht erreichbar");
        }

        public async Task<string> CreateAccount(string accountName, string accountPasswort, string stickId, int cloudgroesse = 4096)
        {

            using (HttpClient client = new HttpClient() { BaseAddress = new Uri(_server.BasisUrlUserApi) })
            {

                client.DefaultRequestHeaders.Add("Command", "userSetNewAccount");
                client.DefaultRequestHeaders.Add("AccountLogin", accountName);
                client.DefaultRequestHeaders.Add("AccountPasswort", accountPasswort);
                client.DefaultRequestHeaders.Add("stickId", stickId);
                // The credential is the MD5 string of the account name followed by the current
                // local date in yyyy-MM-dd form, so it changes daily.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Strings.GetMd5String(accountName + DateTime.Now.ToString("yyyy-MM-dd")));

                var result = await client.PostAsync(_server.BasisUrlUserApi, new StringContent(string.Empty, Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (result.IsSuccessStatusCode)
                {
                    Response responsedaten = Newtonsoft.Json.JsonConvert.DeserializeObject<Response>(result.Content.ReadAsStringAsync().Result);
                    if (responsedaten == null)
                        return null;

                    // Any other status number gives null, even though the HTTP call succeeded.
                    if (responsedaten.ResponseStatus.Number == 18 || responsedaten.ResponseStatus.Number == 19)
                    {
                        // The default cloud size of 4096 is passed through unchanged when the
                        // caller gives none.
                        return CreateSshKey(accountName, accountPasswort, stickId,cloudgroesse).Result;
                    }
                    return null;
                }

            }
            return null;
        }

        public async Task<string> CreateSshKey(string accountName, string accountPasswort, string stickId, int cloudgroesse)
        {

            using (HttpClient client = new HttpClient() { BaseAddress = new Uri(_server.BasisUrlUserApi) })
            {

                client.DefaultRequestHeaders.Add("Command", "userSetSshKey");
                client.DefaultRequestHeaders.Add("AccountLogin", accountName);
                client.DefaultRequestHeaders.Add("AccountPasswort", accountPasswort);
                client.DefaultRequestHeaders.Add("stickId", stickId);
                // The size goes out as its decimal text, so 4096 becomes "4096".
                client.DefaultRequestHeaders.Add("groesse", cloudgroesse.ToString());
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Strings.GetMd5String(accountName + DateTime.Now.ToString("yyyy-MM-dd")));

                var result = await client.PostAsync(_server.BasisUrlUserApi, new StringContent(string.Empty, Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (result.IsSuccessStatusCode)
                {
                    Response responsedaten = Newtonsoft.Json.JsonConvert.DeserializeObject<Response>(result.Content.ReadAsStringAsync().Result);
                    if (responsedaten == null)
                        return null;

                    // A response without Content yields null through the null-conditional call.
                    return responsedaten.Content?.ToString();
                }

            }
            return null;
        }





    }
}
