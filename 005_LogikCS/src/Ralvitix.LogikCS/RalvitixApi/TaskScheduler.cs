/*
 * Wraps the scheduler endpoints of the remote API. Each method appends an endpoint name to ApiUrl,
 * creates a client through InnerGetHttpClient, attaches the current bearer token from
 * ApiTokenReturn, and POSTs the user as a UTF-8 JSON body. A successful response becomes either
 * true or a list deserialized with Newtonsoft. A failed one copies the response body and numeric
 * status code into the inherited LastError and yields false or null. The client and request are
 * disposed at the end of every call, so no connection is kept between methods.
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
	public class TaskScheduler : ApiBasis
	{
		public TaskScheduler(LoginDaten loginDaten) : base(loginDaten)
		{
		}

		/// <summary>
		/// Returns true only for a 2xx status; the answer is carried by the status code alone, and
		/// the response body is read only on failure.
		/// </summary>
		public async Task<bool> CheckAccessAsync(TaskSchedulerUser user)
		{
			var url = ApiUrl + "CheckAccess";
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
						// The enum cast yields the numeric code, for example
						// HttpStatusCode.Forbidden becomes 403.
						LastError.StatusCode = (decimal)result.StatusCode;
					}

					return result.IsSuccessStatusCode;
				}
			}
		}

		public async Task<List<TaskSchedulerFolder?>?> GetFolderAsync(TaskSchedulerUser user)
		{
			var url = ApiUrl + "GetFolder";
			using (var client = InnerGetHttpClient(url))
			{
				client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
				using (var request = new HttpRequestMessage(HttpMethod.Post, url))
				{
					request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
					request.Content = new StringContent(JsonConvert.SerializeObject(user), System.Text.Encoding.UTF8, "application/json");

					var result = await client.SendAsync(request).ConfigureAwait(false);
					if (result.IsSuccessStatusCode)
					{
						return JsonConvert.DeserializeObject<List<TaskSchedulerFolder?>?>(result.Content.ReadAsStringAsync().Result);
					}
					else
					{
						LastError.Message = result.Content.ReadAsStringAsync().Result;
						LastError.StatusCode = (decimal)result.StatusCode;
					}

					// A null list means either a failed call, which LastError describes, or a 2xx
					// response whose body is JSON null.
					return null;
				}
			}
		}

		public async Task<List<TaskSchedulerTask?>?> GetFolderTasksAsync(TaskSchedulerUser user, string folderName)
		{
			// The folder name is appended as a path segment exactly as given, for example "Backup"
			// gives ApiUrl + "GetFolderTasks/Backup", while the user still travels in the POST
			// body.
			var url = ApiUrl + "GetFolderTasks/" + folderName;
			using (var client = InnerGetHttpClient(url))
			{
				client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiTokenReturn.Token);
				using (var request = new HttpRequestMessage(HttpMethod.Post, url))
				{
					request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
					request.Content = new StringContent(JsonConvert.SerializeObject(user), System.Text.Encoding.UTF8, "application/json");

					var result = await client.SendAsync(request).ConfigureAwait(false);
					if (result.IsSuccessStatusCode)
					{
						return JsonConvert.DeserializeObject<List<TaskSchedulerTask?>?>(result.Content.ReadAsStringAsync().Result);
					}
					else
					{
						LastError.Message = result.Content.ReadAsStringAsync().Result;
						LastError.StatusCode = (decimal)result.StatusCode;
					}

					return null;
				}
			}
		}
	}
}
