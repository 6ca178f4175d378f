/*
 * Sends JSON-RPC 2.0 calls to a Kanboard server by HTTP POST, authenticating with Basic auth built
 * from a technical account and password read from configuration. Each call creates its own
 * HttpClient and request, posts a JSON body, and returns either the raw reply text or whether the
 * HTTP status was successful. The public entry point turns a message and title into a task on a
 * fixed project and column through createTask.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;
using Ralvitix.ModelsCS.Tools.Kanboard;
using Ralvitix.LogikCS.DataBaseLogik;

namespace Ralvitix.LogikCS.Tools.Kanboard
{
  [Obsolete("Stattdessen Ralvitix.LogikCS.Tools.Kanboard.cs verwenden")]
  public class KanboardApi
  {
    //hole aus config api account und passwort

    private static Config _configLogik = new Config();

    /// <summary>
    /// Both credentials are read once, during static initialization, through the shared Config
    /// instance. Static initializers run in textual order, so _configLogik must stay declared above
    /// these two.
    /// </summary>
    private static string _apiAccount { get; set; } = _configLogik.GetConfigParameter("KA_technischerUser").Wert;
    private static string _apiPasswort { get; set; } = _configLogik.GetConfigParameter("KA_technischerUserPasswort").Wert;

    private async Task<string> getKanboardTest()
    {
      using (var httpClient = new HttpClient())
      using (var request = new HttpRequestMessage(new HttpMethod("POST"), "https://kanban.intranet.example/jsonrpc.php"))
      {
        // The header value is the Base64 of "account:password" in ASCII; for example, "u:p"
        // becomes "dTpw".
        var base64authorization = Convert.ToBase64String(System.Text.ASCIIEncoding.ASCII.GetBytes(_apiAccount + ":" + _apiPasswort));
        request.Headers.TryAddWithoutValidation("Authorization", $"Basic {base64authorization}");

        // Asks for the authenticated user's projects and returns the JSON reply unparsed.
        request.Content = new StringContent("{\"jsonrpc\": \"2.0\", \"method\": \"getMyProjects\", \"id\": 1}");
        request.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/x-www-form-urlencoded");

        var response = await httpClient.SendAsync(request);
        var jsonString = await response.Content.ReadAsStringAsync();
        return jsonString;
      }
    }
    private async Task<string> getProjectByName(string name)
    {
      using (var httpClient = new HttpClient())
      {
        using (var request = new HttpRequestMessage(new HttpMethod("POST"), "https://kanban.intranet.example/jsonrpc.php"))
        {
          var base64authorization = Convert.ToBase64String(System.Text.ASCIIEncoding.ASCII.GetBytes(_apiAccount + ":" + _apiPasswort));
          request.Headers.TryAddWithoutValidation("Authorization", $"Basic {base64authorization}");
          // JsonConvert.ToString quotes and escapes the name, so Ops "A" is sent as "Ops \"A\""
          // and cannot break the hand-built JSON.
          request.Content = new StringContent("{\"jsonrpc\": \"2.0\", \"method\": \"getProjectByName\", \"id\": 1, " + "\"params\": {\"name\": " + JsonConvert.ToString(name) + "}}");
          request.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/x-www-form-urlencoded");

          var response = await httpClient.SendAsync(request);
          var jsonString = await response.Content.ReadAsStringAsync();
          return jsonString;
        }
      }
    }
    private async static Task<bool> createTask(string description, string title, int projectId, string color = "red", int? columnId = null)
    {
      using (var httpClient = new HttpClient())
      {
        using (var request = new HttpRequestMessage(new HttpMethod("POST"), "https://kanban.intranet.example/jsonrpc.php"))
        {
          var base64authorization = Convert.ToBase64String(System.Text.ASCIIEncoding.ASCII.GetBytes(_apiAccount + ":" + _apiPasswort));
          request.Headers.TryAddWithoutValidation("Authorization", $"Basic {base64authorization}");

          // Null-valued properties are left out at serialization.
          var param = new createTaskParams()
          {
            description = description,
            title = title,
            project_id = projectId,
            color_id = color,
            column_id = columnId
          };
          var jsonObject = new createTask(param, 10);
          // Ignoring nulls means that when columnId is null, column_id is omitted from the body
          // rather than sent as null.
          request.Content = new StringContent(JsonConvert.SerializeObject(jsonObject, Newtonsoft.Json.Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
          request.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/x-www-form-urlencoded");

          var response = await httpClient.SendAsync(request);
          // Success here means only a 2xx status; the response body is never read.
          if (response.IsSuccessStatusCode)
          {
            return true;
          }
        }
      }
      return false;
    }
    public async static Task<bool> notifyKanboardWithException(string message, string title)
    {
      int columnId = 48;
  
      // The value in aufgabeAngelegt is not checked. The method returns true whenever createTask
      // completes, and an exception from the request propagates to the caller.
      var aufgabeAngelegt = await createTask(message, title, 12, "red", columnId).ConfigureAwait(true);
        return true;
    } 
  }
}
