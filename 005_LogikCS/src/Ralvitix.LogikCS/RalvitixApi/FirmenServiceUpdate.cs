/*
 * Fetches a pending service-update job from the server and streams the package for a job id into a
 * local file. Both requests send ApiTokenReturn.Token as a bearer header on their own client
 * instance. Errors end up in LastError and are signalled by null from GetAuftragAsync and -1 from
 * DownloadPaketAsync. A 204 response to the job query also returns null, but leaves LastError
 * untouched.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Newtonsoft.Json;

namespace Ralvitix.LogikCS.RalvitixApi
{
    public class FirmenServiceUpdate : ApiBasis
    {
        public FirmenServiceUpdate(LoginDaten loginDaten) : base(loginDaten)
        { }

        public async Task<FirmenServiceUpdateAuftrag> GetAuftragAsync()
        {
            string Url = ApiUrl + "GetAuftrag";
            using (var Client = InnerGetHttpClient(Url))
            {
                Client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                using (HttpResponseMessage Resp = await Client.GetAsync(Url).ConfigureAwait(false))
                {
                    // HTTP 204 is treated as "no job" and returns null without writing LastError,
                    // unlike the error branch below.
                    if (Resp.StatusCode == HttpStatusCode.NoContent) return null;
                    if (!Resp.IsSuccessStatusCode)
                    {
                        LastError.Message = await Resp.Content.ReadAsStringAsync().ConfigureAwait(false);
                        LastError.StatusCode = (decimal)Resp.StatusCode;
                        return null;
                    }
                    string Body = await Resp.Content.ReadAsStringAsync().ConfigureAwait(false);
                    return JsonConvert.DeserializeObject<FirmenServiceUpdateAuftrag>(Body);
                }
            }
        }

        /// <summary>
        /// Returns the number of bytes written to zielPfad, or -1 when the server answers with an
        /// error status.
        /// </summary>
        public async Task<long> DownloadPaketAsync(long auftragId, string zielPfad)
        {
            string Url = ApiUrl + "Paket/" + auftragId;
            using (var Client = InnerGetHttpClient(Url))
            {
                Client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
                Client.Timeout = System.TimeSpan.FromMinutes(5);
                // ResponseHeadersRead completes once the headers arrive, so the body is not
                // buffered in memory first but copied to the file in chunks below.
                using (HttpResponseMessage Resp = await Client.GetAsync(Url, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
                {
                    if (!Resp.IsSuccessStatusCode)
                    {
                        LastError.Message = await Resp.Content.ReadAsStringAsync().ConfigureAwait(false);
                        LastError.StatusCode = (decimal)Resp.StatusCode;
                        return -1;
                    }
                    using (var stream = await Resp.Content.ReadAsStreamAsync().ConfigureAwait(false))
                    using (var fs = new FileStream(zielPfad, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        await stream.CopyToAsync(fs).ConfigureAwait(false);
                    }
                    // The length is read from the file after both streams are disposed, so it
                    // counts the bytes actually written to disk.
                    return new FileInfo(zielPfad).Length;
                }
            }
        }
    }
}
