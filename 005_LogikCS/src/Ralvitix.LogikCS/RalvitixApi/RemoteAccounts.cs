/*
 * Wraps a remote web API for SSH accounts, remote servers and their clients, using ApiUrl, the
 * bearer token and the LastError object inherited from ApiBasis. Each call appends an endpoint
 * name, and sometimes an id, to ApiUrl, sends JSON or an empty body, and on a 2xx status
 * deserializes the response. On any other status it copies the response body and numeric status
 * code into LastError and returns a sentinel: null, 0, -1 or false depending on the method.
 * Overloads taking a passwort use it as the key for Tools.Encryption: they encrypt SshPasswort
 * (and StickNummer for accounts) before delegating to the plain overload, or decrypt those fields
 * after it returns.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Ralvitix.LogikCS.RalvitixApi
{
    /// <summary>
    /// Declares no fields of its own; every method works from the login data handed to the base
    /// constructor.
    /// </summary>
    public class RemoteAccounts : ApiBasis
    {
        public RemoteAccounts(LoginDaten loginDaten) : base(loginDaten) { }

        /// <summary>
        /// Returns null without any request, and without writing LastError, when SshUser,
        /// StickNummer or SshPasswort is empty or whitespace; otherwise the account is serialized
        /// exactly as passed in.
        /// </summary>
        public async Task<RemoteLoginAccountDatenReturn> LoginAsync(RemoteLoginAccountDaten account)
        {
            // Prüfung der erforderlichen Felder
            if (string.IsNullOrWhiteSpace(account.SshUser)) return null;
            if (string.IsNullOrWhiteSpace(account.StickNummer)) return null;
            if (string.IsNullOrWhiteSpace(account.SshPasswort)) return null;

            string url = ApiUrl + "Login";

            using (var client = InnerGetHttpClient(url))
            {
                // The header is set on a client created for this call and disposed with the using
                // block, so each call attaches the current token again.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                var result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(account), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                // IsSuccessStatusCode covers 200 to 299; only then is the body parsed as the login
                // result.
                if (result.IsSuccessStatusCode)
                    return JsonConvert.DeserializeObject<RemoteLoginAccountDatenReturn>(result.Content.ReadAsStringAsync().Result);

                // Fehlerbehandlung
                LastError.Message = result.Content.ReadAsStringAsync().Result;
                // Casting the HttpStatusCode enum to decimal keeps its numeric code, for example
                // 401 for Unauthorized.
                LastError.StatusCode = (decimal)result.StatusCode;
            }

            // Reached only after a non-success status, because the success branch returns from
            // inside the using block.
            return null;
        }

        /// <summary>
        /// The passwort is never sent to the API; it only serves locally as the key for decrypting
        /// SshPasswort and StickNummer of each returned account.
        /// </summary>
        public async Task<List<RemoteAccount>> GetAllUserAccountsAsync(string passwort)
        {
              HttpResponseMessage response = await GenerischerHttpRequest(ApiUrl + "GetAllUserAccounts", "GET").ConfigureAwait(false);
              if (response.IsSuccessStatusCode)
              {
                  List<RemoteAccount> ret = ParseResponseAs<List<RemoteAccount>>(response);
                  // Decrypts each element in place, so the returned list holds plain values; an
                  // empty list comes back unchanged.
                  ret.ForEach(x =>
                  {
                      x.SshPasswort = Tools.Encryption.DecryptString(x.SshPasswort, passwort);
                      x.StickNummer = Tools.Encryption.DecryptString(x.StickNummer, passwort);
                  });
                  return ret;
              }
              LastError.Message = response.Content.ReadAsStringAsync().Result;
              LastError.StatusCode = (decimal)response.StatusCode;
              return null;
        }

        /// <summary>
        /// Encrypts the fields on the caller's own object, so after this call that object holds the
        /// encrypted values rather than the plain ones.
        /// </summary>
        public async Task<long> SetUserAccountAsync(RemoteAccount account, string passwort)
        {
            account.SshPasswort = Tools.Encryption.EncryptString(account.SshPasswort, passwort);
            account.StickNummer = Tools.Encryption.EncryptString(account.StickNummer, passwort);
            return await SetUserAccountAsync(account).ConfigureAwait(false);
        }

        /// <summary>
        /// Posts the account as given and returns the long parsed from the response body; on
        /// failure it returns 0, with the details in LastError.
        /// </summary>
        public async Task<long> SetUserAccountAsync(RemoteAccount account)
        {
            string url = ApiUrl + "SetUserAccount";
            using (var client = InnerGetHttpClient(url))
            using (var request = new HttpRequestMessage(HttpMethod.Post, url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                var result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(account), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (result.IsSuccessStatusCode)
                    return JsonConvert.DeserializeObject<long>(result.Content.ReadAsStringAsync().Result);

                LastError.Message = result.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)result.StatusCode;
            }

            return 0;
        }

        /// <summary>
        /// Sends a RemoteAccount carrying only Id and SshKey, leaving every other property at its
        /// default; success is judged by status alone and the body is not read.
        /// </summary>
        public async Task<bool> SetSshKeyToAccountAsync(long accountId, string sshKey)
        {

            string url = ApiUrl + "SetSshKeyToAccount";
            RemoteAccount accountDaten = new RemoteAccount(){Id = accountId, SshKey = sshKey};
            using (var client = InnerGetHttpClient(url))
            using (var request = new HttpRequestMessage(HttpMethod.Post, url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

                var result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(accountDaten), Encoding.UTF8, "application/json")).ConfigureAwait(false);
                if (result.IsSuccessStatusCode)
                    return true;

                LastError.Message = result.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)result.StatusCode;
            }

            return false;
        }

        public async Task<bool> DeleteAccountAsync(long accountId)
        {

            // The id travels in the path, so for id 42 the URL ends in DeleteAccount/42.
            string url = $"{ApiUrl}DeleteAccount/{accountId}";
            using (var client = InnerGetHttpClient(url))
            using (var request = new HttpRequestMessage(HttpMethod.Post, url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                // The POST carries an empty body whose content type is set to form-urlencoded on
                // the next line.
                request.Content = new StringContent("");
                request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/x-www-form-urlencoded");

                // SendAsync takes method, URL, body and content headers from the prepared request
                // message, while the client supplies the Authorization header.
                var response = await client.SendAsync(request).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                    return true;

                LastError.Message = response.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)response.StatusCode;
            }

            return false;
        }

        /// <summary>
        /// Returns the server parsed from JSON on success, or null after recording the failure in
        /// LastError.
        /// </summary>
        public async Task<RemoteServer> GetRemoteServerAsync(long remoteServerId)
        {
            
            string url = $"{ApiUrl}GetRemoteServer/{remoteServerId}";
            using (var client = InnerGetHttpClient(url))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (var request = new HttpRequestMessage() { Method = HttpMethod.Get})
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<RemoteServer>(result.Content.ReadAsStringAsync().Result);

                    LastError.Message = result.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)result.StatusCode;
                }
                return null;
            }
        }

        /// <summary>
        /// A failed lookup yields null without decrypting; otherwise only SshPasswort is decrypted
        /// and every other field stays as received.
        /// </summary>
        public async Task<RemoteServer> GetRemoteServerAsync(long remoteServerId, string passwort)
        {
            var server = await GetRemoteServerAsync(remoteServerId).ConfigureAwait(false);
            if (server is null)
            {
                return null;
            }
            server.SshPasswort = Tools.Encryption.DecryptString(server.SshPasswort, passwort);
            return server;
        }

        /// <summary>
        /// Fetches a RemoteServer using firmenId in the path and parses it from JSON, returning
        /// null and filling LastError on failure.
        /// </summary>
        public async Task<RemoteServer> GetRemoteServerFuerFirmaAsync(long firmenId)
        {
            
            string url = $"{ApiUrl}GetRemoteServer/{firmenId}";
            using (var client = InnerGetHttpClient(url))
            {
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
            using (var request = new HttpRequestMessage())
            {
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                var result = await client.GetAsync(url).ConfigureAwait(false);
                if (result.IsSuccessStatusCode)
                    return JsonConvert.DeserializeObject<RemoteServer>(result.Content.ReadAsStringAsync().Result);

                LastError.Message = result.Content.ReadAsStringAsync().Result;
                LastError.StatusCode = (decimal)result.StatusCode;
            }

            return null;
        }

        } 

        public async Task<RemoteServer> GetRemoteServerFuerFirmaAsync(long firmenId, string passwort)
        {
            // Same pattern as the id-based overload: null passes straight through, and decryption
            // happens only on a returned server.
            var server = await GetRemoteServerFuerFirmaAsync(firmenId).ConfigureAwait(false);
            if (server is null)
            {
                return null;
            }
            // Decrypts in place on the freshly deserialized object, so no caller-held instance is
            // changed.
            server.SshPasswort = Tools.Encryption.DecryptString(server.SshPasswort, passwort);
            return server;
        }

        /// <summary>
        /// Posts remoteServer through the base helper with firmenId in the path; a success yields
        /// the long parsed from the body, a failure -1 rather than the 0 used by
        /// SetUserAccountAsync.
        /// </summary>
        public async Task<long> SetRemoteServerFuerFirmaAsync(long firmenId, RemoteServer remoteServer)
        {
            var response = await GenerischerHttpRequest($"{ApiUrl}SetRemoteServerFuerFirma/{firmenId}", "POST", remoteServer).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                return ParseResponseAs<long>(response);
            }
            LastError.Message = response.Content.ReadAsStringAsync().Result;
            LastError.StatusCode = (decimal)response.StatusCode;
            return -1;
        }

        /// <summary>
        /// Encrypts SshPasswort on the caller's object in place before delegating, so that object
        /// keeps the encrypted value afterwards.
        /// </summary>
        public async Task<long> SetRemoteServerFuerFirmaAsync(long firmenId, RemoteServer remoteServer, string passwort)
        {
            remoteServer.SshPasswort = Tools.Encryption.EncryptString(remoteServer.SshPasswort, passwort);
            return await SetRemoteServerFuerFirmaAsync(firmenId, remoteServer).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the clients exactly as parsed, with no decryption step, or null after a failed
        /// request.
        /// </summary>
        public async Task<List<RemoteClient>> GetRemoteClientsFuerServerAsync(long remoteServerId)
        {
            var response = await GenerischerHttpRequest($"{ApiUrl}GetRemoteClientsFuerServer/{remoteServerId}", "GET").ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                return ParseResponseAs<List<RemoteClient>>(response);
            }
            // Failure handling matches the other methods: response body into Message, numeric
            // status into StatusCode.
            LastError.Message = response.Content.ReadAsStringAsync().Result;
            LastError.StatusCode = (decimal)response.StatusCode;
            return null;
        }
    }
}
