/*
 * Calls the remote service API endpoints for services, building every URL from the base class's
 * ApiUrl and getting a client from InnerGetHttpClient. One method lists all services with a GET,
 * another posts login data to list one user's services, and two upload files as multipart form
 * data and get back a processed file. On success the JSON body is deserialized, or the response
 * stream is wrapped in a Datei. On a non-success status the response body and status code go into
 * LastError and null is returned, so callers should test for null before reading LastError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Net;

namespace Ralvitix.LogikCS.RalvitixApi
{
    public class KaConnectDienste : ApiBasis
    {
        public KaConnectDienste(LoginDaten loginDaten) : base(loginDaten)
        {
        }

        /// <summary>
        /// Sends a GET to ApiUrl + "GetAlleDienste" and deserializes the JSON array; returns null
        /// after filling LastError when the status is not successful.
        /// </summary>
        public async Task<List<ModelsCS.GlobalRalvitixApi.KaConnectDienste>> GetAlleDiensteAsync() 
        {
            var url = ApiUrl + "GetAlleDienste";
            using (var client = InnerGetHttpClient(url)) 
            {
                using (var request = new HttpRequestMessage()) 
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var result = await client.GetAsync(url).ConfigureAwait(false);
                    if (result.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<List<ModelsCS.GlobalRalvitixApi.KaConnectDienste>>(result.Content.ReadAsStringAsync().Result);
                    else
                    {
                        LastError.Message = result.Content.ReadAsStringAsync().Result;
                        // The status enum is cast to its numeric code, e.g.
                        // HttpStatusCode.NotFound becomes 404.
                        LastError.StatusCode = (decimal)result.StatusCode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The user id goes into the path and the login object into the body, e.g. id 42 gives
        /// ApiUrl + "GetUserDienste/42" posted with the serialized ApiLogin.
        /// </summary>
        public async Task<List<KaConnectDienstZuUser>> GetUserDiensteAsync(ApiLogin loginDaten, long kaConnectUserId) 
        {
            var url = ApiUrl + $"GetUserDienste/{kaConnectUserId}";
            using (var client = InnerGetHttpClient(url)) 
            {
                var request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Headers.Add("accept", "*/*");
                // StringContent gets a text/plain content type by default, so the next line
                // replaces it with application/json.
                request.Content = new StringContent(JsonConvert.SerializeObject(loginDaten));
                request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");


                var response = await client.SendAsync(request).ConfigureAwait(false);
                if (response.IsSuccessStatusCode) 
                {
                    return JsonConvert.DeserializeObject<List<KaConnectDienstZuUser>>(response.Content.ReadAsStringAsync().Result);
                }
                else 
                {
                    LastError.Message = response.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)response.StatusCode;
                }
            }
            return null;
        }

        /// <summary>
        /// Uploads all files in one multipart POST. The route takes DienstId and UserId from the
        /// first file only, so the list must not be empty (First throws InvalidOperationException)
        /// and ids on later files are ignored.
        /// </summary>
        public async Task<Datei> SendeDateienFuerDienstAsync(List<Datei> dateien) 
        {
            var url = ApiUrl + $"DateiVerarbeitung/{dateien.First().DienstId}/{dateien.First().UserId}";
            using (HttpClient client = InnerGetHttpClient(url)) 
            {
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url)
                {
                    Version = HttpVersion.Version11
                };

                request.Headers.Add("accept", "*/*");
                var multipartContent = new MultipartFormDataContent();

                foreach (var datei in dateien) 
                {
                    using (var ms = new System.IO.MemoryStream()) 
                    {
                        // CopyTo reads from the stream's current position, so a stream already
                        // read to its end adds an empty part.
                        datei.DateiInhalt.CopyTo(ms);

                        // The bytes are copied out with ToArray before the MemoryStream is
                        // disposed at the end of the using block.
                        var file1 = new ByteArrayContent(ms.ToArray());
                        file1.Headers.Add("Content-Type", datei.InhaltsTyp);
                        // Every file is added under the same form field "files", each with its own
                        // file name.
                        multipartContent.Add(file1, "files", datei.DateiName);
                        // The same multipart object is assigned on every pass, so after the loop
                        // the request carries all parts.
                        request.Content = multipartContent;
                    }
                }


                var response = await client.SendAsync(request).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    // The result wraps the response stream as its content, takes its name from
                    // Content-Disposition and its type from Content-Type, and copies the ids from
                    // the first input file.
                    var verarbeiteteDatei = new Datei
                    {
                        DateiInhalt = response.Content.ReadAsStreamAsync().Result,
                        DateiName = response.Content.Headers.ContentDisposition.FileName,
                        DienstId = dateien.First().DienstId,
                        InhaltsTyp = response.Content.Headers.ContentType.MediaType,
                        UserId = dateien.First().UserId
                    };
                    return verarbeiteteDatei;
                }
                else 
                {
                    LastError.Message = response.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)response.StatusCode;
                }
            }
            return null;
        }

        /// <summary>
        /// Single-file form of SendeDateienFuerDienstAsync: same route, form field and result
        /// mapping, without pinning the HTTP version.
        /// </summary>
        public async Task<Datei> SendeDateiFuerDienstAsync(Datei datei)
        {
            var url = ApiUrl + $"DateiVerarbeitung/{datei.DienstId}/{datei.UserId}";
            using (HttpClient client = InnerGetHttpClient(url))
            {
                var request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Headers.Add("accept", "*/*");
                var multipartContent = new MultipartFormDataContent();

                using (var ms = new System.IO.MemoryStream())
                {
                    datei.DateiInhalt.CopyTo(ms);

                    var file1 = new ByteArrayContent(ms.ToArray());
                    file1.Headers.Add("Content-Type", datei.InhaltsTyp);
                    multipartContent.Add(file1, "files", datei.DateiName);
                    request.Content = multipartContent;
                }


                var response = await client.SendAsync(request).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    var verarbeiteteDatei = new Datei
                    {
                        DateiInhalt = response.Content.ReadAsStreamAsync().Result,
                        DateiName = response.Content.Headers.ContentDisposition.FileName,
                        DienstId = datei.DienstId,
                        InhaltsTyp = response.Content.Headers.ContentType.MediaType,
                        UserId = datei.UserId
                    };
                    return verarbeiteteDatei;
                }
                else
                {
                    LastError.Message = response.Content.ReadAsStringAsync().Result;
                    LastError.StatusCode = (decimal)response.StatusCode;
                }
            }
            return null;
        }
    }
}
