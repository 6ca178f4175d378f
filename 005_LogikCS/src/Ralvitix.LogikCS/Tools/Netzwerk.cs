/*
 * Offers three separate reachability checks: an async HTTP GET, a synchronous WebRequest with an
 * optional proxy, and an ICMP ping. Both URL checks turn every exception into false. The ping
 * check lets exceptions reach the caller.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading.Tasks;

namespace Ralvitix.LogikCS.Tools
{
    public static class NetzwerkUndComputer
    {
        /// <summary>
        /// Timeout is in milliseconds. A supplied handler is passed with disposeHandler false, so
        /// the caller keeps ownership of it. True only for 2xx status codes.
        /// </summary>
        public static async Task<bool> CheckUrlAsync(string url, int timeout = 100000, System.Net.Http.HttpMessageHandler? handler = null)
        {
            try
            {
                using var httpClient = handler == null ? new System.Net.Http.HttpClient { Timeout = TimeSpan.FromMilliseconds(timeout) }
                                                        : new System.Net.Http.HttpClient(handler, false) { Timeout = TimeSpan.FromMilliseconds(timeout) };
                var response                 = await httpClient.GetAsync(url).ConfigureAwait(true);
                return response.IsSuccessStatusCode;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Timeout is in milliseconds. Any response that arrives without an exception counts as
        /// reachable, because HTTP error statuses surface as WebException and land in the catch.
        /// </summary>
        public static bool CheckUrl(string url, int timeout = 1000, string proxyAdresse = "", int port = 0)
        {
            try
            {
                var webrequest = WebRequest.Create(url);
                webrequest.Timeout = timeout;
                var proxy = new WebProxy();
                if (proxyAdresse.Length > 0)
                {
                    proxy.Address = new Uri(proxyAdresse + ":" + port.ToString());
                }

                webrequest.Proxy = proxy;
                var response = webrequest.GetResponse();
                response.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool CheckIpAddress(IPAddress ip, int timeout = 120)
        {
            var pingSender  = new Ping();
            var pingOptions = new PingOptions { DontFragment = true };
            // Builds a 20-byte ASCII payload; DontFragment keeps the packet from being split.
            var data        = Encoding.ASCII.GetBytes(new string(Enumerable.Repeat('q', 20).ToArray()));
            // Timeout is in milliseconds; failures such as an unresolvable host raise
            // PingException rather than returning false.
            var reply       = pingSender.Send(ip.ToString(), timeout, data, pingOptions);
            return reply.Status == IPStatus.Success;
        }
    }
}
