// Stand-in for the DocuWare .NET SDK (DocuWare.Services.Http), not the real SDK: the typed HTTP response wrapper.
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace DocuWare.Services.Http
{
    /// <summary>Typed answer of a (here: local) Platform call. Converts implicitly to its content, like the SDK.</summary>
    public class DeserializedHttpResponse<T>
    {
        public DeserializedHttpResponse(T content, HttpContentHeaders contentHeaders = null, HttpStatusCode statusCode = HttpStatusCode.OK)
        {
            Content = content;
            StatusCode = statusCode;
            ContentHeaders = contentHeaders ?? Antwort.LeereHeader("application/json");
        }

        public T Content { get; }
        public HttpStatusCode StatusCode { get; }
        public bool IsSuccessStatusCode => (int)StatusCode >= 200 && (int)StatusCode < 300;
        public HttpContentHeaders ContentHeaders { get; }

        public static implicit operator T(DeserializedHttpResponse<T> response) => response == null ? default : response.Content;
    }

    internal static class Antwort
    {
        internal static HttpContentHeaders LeereHeader(string mediaType)
        {
            var headers = new ByteArrayContent(Array.Empty<byte>()).Headers;
            headers.ContentType = new MediaTypeHeaderValue(mediaType);
            return headers;
        }

        // Errors look like the server's: status code and reason in the message (callers search for "404"/"Not Found").
        internal static HttpRequestException Fehler(HttpStatusCode status, string text) =>
            new HttpRequestException($"{(int)status} ({status}): {text}", null, status);

        internal static HttpRequestException NichtGefunden(string text) => Fehler(HttpStatusCode.NotFound, text);
        internal static HttpRequestException Ungueltig(string text) => Fehler(HttpStatusCode.BadRequest, text);
    }
}
