/*
 * Wraps a reply of the remote login server's user API. ResponseStatus starts as a new instance,
 * and Content is an untyped object that callers must cast or convert.
 */
namespace Ralvitix.ModelsCS.RemoteLoginServerApi
{
    /// <summary>Antwort der User-Api des Remote-Login-Servers.</summary>
    public class Response
    {
        public ResponseStatus ResponseStatus { get; set; } = new ResponseStatus();
        public object Content { get; set; }
    }

    public class ResponseStatus
    {
        public int Number { get; set; }
        public string Text { get; set; } = string.Empty;
    }
}
