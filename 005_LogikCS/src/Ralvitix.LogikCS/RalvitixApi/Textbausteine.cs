/*
 * Reads and stores text snippets (Textbaustein) for a company and for a company user through the
 * remote API. The two getters issue GET requests with the ids formatted into the path and
 * deserialize the JSON list. The two setters POST one snippet as JSON with the current bearer
 * token and report success as a bool. Every method creates and disposes its own client. On a
 * non-2xx response, each method writes the body text and numeric status into the inherited
 * LastError instead of throwing.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Ralvitix.LogikCS.RalvitixApi
{
	public class Textbausteine : ApiBasis
	{
		public Textbausteine(LoginDaten loginDaten) : base(loginDaten)
		{
		}

		public async Task<List<Textbaustein>?> GetTextbausteineFirmaAsync(long firmenId)
		{
			// Example: firmenId 42 gives ApiUrl + "GetTextbausteineFirma/42".
			var url = ApiUrl + string.Format("GetTextbausteineFirma/{0}", firmenId);
			using (var client = InnerGetHttpClient(url))
			{
				using (var request = new HttpRequestMessage())
				{
					request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

					var result = await client.GetAsync(url).ConfigureAwait(false);
					if (result.IsSuccessStatusCode)
					{
						return JsonConvert.DeserializeObject<List<Textbaustein>?>(result.Content.ReadAsStringAsync().Result);
					}
					else
					{
						LastError.Message = result.Content.ReadAsStringAsync().Result;
						LastError.StatusCode = (decimal)result.StatusCode;
					}
				}
			}

			// Reached only after a failed status, when LastError holds the reason; a 2xx body of
			// JSON null also produces null, from the success branch above.
			return null;
		}

		public async Task<List<Textbaustein>?> GetTextbausteineFirmaAnwenderAsync(long firmenId, long anwenderId)
		{
			// Both ids fill the path in order, so firmenId 42 and anwenderId 7 give
			// "GetTextbausteineFirmaAnwender/42/7".
			var url = ApiUrl + string.Format("GetTextbausteineFirmaAnwender/{0}/{1}", firmenId, anwenderId);
			using (var client = InnerGetHttpClient(url))
			{
				using (var request = new HttpRequestMessage())
				{
					request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

					var result = await client.GetAsync(url).ConfigureAwait(false);
					if (result.IsSuccessStatusCode)
					{
						return JsonConvert.DeserializeObject<List<Textbaustein>?>(result.Content.ReadAsStringAsync().Result);
					}
					else
					{
						LastError.Message = result.Content.ReadAsStringAsync().Result;
						LastError.StatusCode = (decimal)result.StatusCode;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// A null baustein is serialized as the JSON literal null and still sent, so the server's
		/// status alone decides the result.
		/// </summary>
		public async Task<bool> SetTextbausteinFirmaAsync(Textbaustein? baustein)
		{
			var url = ApiUrl + "SetTextbausteinFirma";
			using (var client = InnerGetHttpClient(url))
			{
				client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
				using (var request = new HttpRequestMessage(HttpMethod.Post, url))
				{
					request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
					request.Content = new StringContent(JsonConvert.SerializeObject(baustein), System.Text.Encoding.UTF8, "application/json");

					var result = await client.SendAsync(request).ConfigureAwait(false);
					if (!result.IsSuccessStatusCode)
					{
						LastError.Message = result.Content.ReadAsStringAsync().Result;
						LastError.StatusCode = (decimal)result.StatusCode;
					}

					return result.IsSuccessStatusCode;
				}
			}
		}

		/// <summary>
		/// Same request shape as SetTextbausteinFirmaAsync, aimed at the user-specific endpoint; no
		/// ids are placed in the URL, so the endpoint sees only the serialized snippet.
		/// </summary>
		public async Task<bool> SetTextbausteinFirmaAnwenderAsync(Textbaustein? baustein)
		{
			var url = ApiUrl + "SetTextbausteinFirmaAnwender";
			using (var client = InnerGetHttpClient(url))
			{
				client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
				using (var request = new HttpRequestMessage(HttpMethod.Post, url))
				{
					request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
					request.Content = new StringContent(JsonConvert.SerializeObject(baustein), System.Text.Encoding.UTF8, "application/json");

					var result = await client.SendAsync(request).ConfigureAwait(false);
					if (!result.IsSuccessStatusCode)
					{
						LastError.Message = result.Content.ReadAsStringAsync().Result;
						LastError.StatusCode = (decimal)result.StatusCode;
					}

					return result.IsSuccessStatusCode;
				}
			}
		}
	}
}
