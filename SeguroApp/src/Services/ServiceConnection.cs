using SeguroApp.Infrastructure;

using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace SeguroApp.Services
{
    /// <summary>
    /// The one HttpClient the services share. When the environment variable SEGUROAPP_API_URL is
    /// set, every request goes to that base address: scheme, host and port are replaced, path and
    /// query kept.
    /// </summary>
    public static class ServiceConnection
    {
        public static HttpClient HttpClient { get; } = new HttpClient(new MapUrlHandler())
        {
            Timeout = TimeSpan.FromMilliseconds(AppSettings.TimeoutHttClient)
        };

        /// <summary>
        /// The same mapping for a URL the HttpClient does not send, such as the live quote hub.
        /// "https://perfil.example/api/Perfil?code=X" with SEGUROAPP_API_URL "http://127.0.0.1:5000"
        /// gives "http://127.0.0.1:5000/api/Perfil?code=X". Unset, the URL comes back as it was.
        /// </summary>
        public static string MapUrl(string url)
        {
            return string.IsNullOrEmpty(BaseUrl) ? url : MapUri(new Uri(url)).AbsoluteUri;
        }

        private static string BaseUrl => Environment.GetEnvironmentVariable("SEGUROAPP_API_URL");

        private static Uri MapUri(Uri uri)
        {
            if (string.IsNullOrEmpty(BaseUrl))
                return uri;

            var destino = new Uri(BaseUrl);
            return new UriBuilder(uri) { Scheme = destino.Scheme, Host = destino.Host, Port = destino.Port }.Uri;
        }

        private class MapUrlHandler : DelegatingHandler
        {
            public MapUrlHandler() : base(new HttpClientHandler())
            {
            }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                request.RequestUri = MapUri(request.RequestUri);
                return base.SendAsync(request, cancellationToken);
            }
        }
    }
}
