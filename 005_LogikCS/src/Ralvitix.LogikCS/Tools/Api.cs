/*
 * Holds one HttpClient per instance for derived API classes, lets them set its default
 * Authorization header, and disposes of it.
 */
namespace Ralvitix.LogikCS.Tools
{
    public abstract class ApiBase 
    {

        protected void SetAuthToken(string authName, string authToken)
        {
            // Replaces any earlier Authorization header, and applies to every later request sent
            // through this client.
            this._client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(authName, authToken);
        }

        #region Dispose

        public virtual void Dispose()
        {
            _client.Dispose();
        }

        #endregion Dispose

        #region Felder

        protected readonly System.Net.Http.HttpClient _client = new System.Net.Http.HttpClient();

        #endregion Felder
    }
}
