/*
 * Handles user and group administration on the remote API: setting up a user, logging in, listing
 * a company's users and groups, and creating, updating or deleting entries. Every call attaches
 * the current bearer token from ApiTokenReturn to a freshly created client from
 * InnerGetHttpClient, which is disposed when the call ends. Reads use GET with the company id in
 * the path and deserialize JSON with Newtonsoft. Writes POST the object as UTF-8 JSON and return
 * whether the status was 2xx. On any non-2xx status the response body and numeric status code go
 * into the inherited LastError; on success LastError is left unchanged, so it may still show an
 * earlier failure.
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
	public class Verwaltung : ApiBasis
	{
		public Verwaltung(LoginDaten loginDaten) : base(loginDaten)
		{
		}

		/// <summary>
		/// Posts the user as JSON and returns true only for a 2xx status; nothing from a successful
		/// response body is read.
		/// </summary>
		public async Task<bool> SetUserInitialAsync(VerwaltungsUser user)
		{
			var url = ApiUrl + "SetUserInitial";
			using (var client = InnerGetHttpClient(url))
			{
				client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
				using (var request = new HttpRequestMessage(HttpMethod.Post, url))
				{
					request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
					request.Content = new StringContent(JsonConvert.SerializeObject(user), System.Text.Encoding.UTF8, "application/json");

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
		/// Unlike the other POST methods, this one calls PostAsync directly with no explicit Accept
		/// header, and it returns the user object the server sends back rather than a bool.
		/// </summary>
		public async Task<VerwaltungsUser?> LoginAsync(VerwaltungsUser? user)
		{
			var url = ApiUrl + "Login";
			using (var client = InnerGetHttpClient(url))
			{
				client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);

				// A null user is serialized as the JSON literal null and still posted.
				var result = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(user), System.Text.Encoding.UTF8, "application/json")).ConfigureAwait(false);
				if (result.IsSuccessStatusCode)
				{
					return JsonConvert.DeserializeObject<VerwaltungsUser?>(result.Content.ReadAsStringAsync().Result);
				}
				else
				{
					LastError.Message = result.Content.ReadAsStringAsync().Result;
					LastError.StatusCode = (decimal)result.StatusCode;
				}

				// Null here means the login was answered with a non-2xx status and LastError holds
				// the details; a 2xx response whose body is JSON null also ends up as null, from
				// the line above.
				return null;
			}
		}

		public async Task<List<VerwaltungsUser>?> GetVerwaltungsAnwenderAsync(long firmenId)
		{
			// Example: firmenId 42 gives ApiUrl + "GetVerwaltungsAnwender/42"; the bearer token is
			// set on the client, so it goes along with the GetAsync call.
			var url = ApiUrl + string.Format("GetVerwaltungsAnwender/{0}", firmenId);
			using (var client = InnerGetHttpClient(url))
			{
				client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
				using (var request = new HttpRequestMessage())
				{
					request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

					var result = await client.GetAsync(url).ConfigureAwait(false);
					if (result.IsSuccessStatusCode)
					{
						return JsonConvert.DeserializeObject<List<VerwaltungsUser>?>(result.Content.ReadAsStringAsync().Result);
					}
					else
					{
						LastError.Message = result.Content.ReadAsStringAsync().Result;
						LastError.StatusCode = (decimal)result.StatusCode;
					}
				}
			}

			// Reached only after a failed status, since the success branch returns from inside the
			// using blocks.
			return null;
		}

		public async Task<List<VerwaltungsUserGruppen>?> GetVerwaltungsGruppenAsync(long firmenId)
		{
			// Same pattern as GetVerwaltungsAnwenderAsync, deserializing into group objects
			// instead of users; firmenId 42 gives "GetVerwaltungsGruppen/42".
			var url = ApiUrl + string.Format("GetVerwaltungsGruppen/{0}", firmenId);
			using (var client = InnerGetHttpClient(url))
			{
				client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
				using (var request = new HttpRequestMessage())
				{
					request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

					var result = await client.GetAsync(url).ConfigureAwait(false);
					if (result.IsSuccessStatusCode)
					{
						return JsonConvert.DeserializeObject<List<VerwaltungsUserGruppen>?>(result.Content.ReadAsStringAsync().Result);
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
		/// Creating and updating a group differ only in the endpoint name; both post the whole
		/// group object, so the server receives every field as serialized.
		/// </summary>
		public async Task<bool> SetNeueGruppeAsync(VerwaltungsUserGruppen? gruppe)
		{
			var url = ApiUrl + "SetNeueGruppe";
			using (var client = InnerGetHttpClient(url))
			{
				client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
				using (var request = new HttpRequestMessage(HttpMethod.Post, url))
				{
					request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
					request.Content = new StringContent(JsonConvert.SerializeObject(gruppe), System.Text.Encoding.UTF8, "application/json");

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

		public async Task<bool> UpdateGruppeAsync(VerwaltungsUserGruppen? gruppe)
		{
			var url = ApiUrl + "UpdateGruppe";
			using (var client = InnerGetHttpClient(url))
			{
				client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
				using (var request = new HttpRequestMessage(HttpMethod.Post, url))
				{
					request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
					request.Content = new StringContent(JsonConvert.SerializeObject(gruppe), System.Text.Encoding.UTF8, "application/json");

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

		public async Task<bool> UpdateAnwenderAsync(VerwaltungsUser? anwender)
		{
			var url = ApiUrl + "UpdateAnwender";
			using (var client = InnerGetHttpClient(url))
			{
				client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
				using (var request = new HttpRequestMessage(HttpMethod.Post, url))
				{
					request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
					request.Content = new StringContent(JsonConvert.SerializeObject(anwender), System.Text.Encoding.UTF8, "application/json");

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
		/// Deletion is sent as a POST of the full user object to "DeleteAnwender", not as an HTTP
		/// DELETE; true means the server answered with a 2xx status.
		/// </summary>
		public async Task<bool> LoescheAnwenderAsync(VerwaltungsUser? anwender)
		{
			var url = ApiUrl + "DeleteAnwender";
			using (var client = InnerGetHttpClient(url))
			{
				client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
				using (var request = new HttpRequestMessage(HttpMethod.Post, url))
				{
					request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
					request.Content = new StringContent(JsonConvert.SerializeObject(anwender), System.Text.Encoding.UTF8, "application/json");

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
