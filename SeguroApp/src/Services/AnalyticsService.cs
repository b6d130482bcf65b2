/*
 * Reports usage in two ways. Event names go to App Center Analytics and a platform ITrackingUser
 * service. Tags, comments and conversion metrics are POSTed to HTTP endpoints through the shared
 * ServiceConnection.HttpClient.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using SeguroApp.DependencyServices;
using SeguroApp.Models;
using SeguroApp.Services.Interfaces;
using Xamarin.Forms;


namespace SeguroApp.Services
{
    public class AnalyticsService : IAnalyticsService
    {
        public async Task SendTag(string tag, long perfilId, Guid chave)
        {
            // The body is an empty JSON string; all data travels in the query string.
            var content = new System.Net.Http.StringContent("", System.Text.Encoding.UTF8, "application/json");
            // Placeholders are filled with Replace. The profile id and key go in as their default
            // ToString forms.
            string urlEndpoint =
            "https://workitems.example/api/PostTagWorkItem?code=YOUR_FUNCTION_KEY&Id=[Id]&chave=[chave]&tag=[tag]"
            .Replace("[Id]", perfilId.ToString())
            .Replace("[chave]", chave.ToString())
            .Replace("[tag]", tag);
            await ServiceConnection.HttpClient.PostAsync(urlEndpoint, content);
        }

        public async Task AddComentarioWorkItem(string comentario, long perfilId, Guid chave)
        {
            var content = new System.Net.Http.StringContent("", System.Text.Encoding.UTF8, "application/json");
            await ServiceConnection.HttpClient.PostAsync(
            "https://workitems.example/api/PostComentarioWorkItem?code=YOUR_FUNCTION_KEY&Id=[Id]&chave=[chave]&comentario=[comentario]"
            .Replace("[Id]", perfilId.ToString())
            .Replace("[chave]", chave.ToString())
            .Replace("[comentario]", Uri.EscapeDataString(comentario ?? string.Empty)),
            content);
        }

        public void TrackInfo(string info)
        {
            // Any platform other than iOS is labelled "Android" in the event name.
            if (Device.RuntimePlatform == "iOS")
                Analytics.TrackEvent("iOS " + info);
            else
                Analytics.TrackEvent("Android " + info);
            // The tracking service receives the info without the platform prefix.
            DependencyService.Get<ITrackingUser>().LogEvent(info);
        }

        public void TrackInfo(string info, Dictionary<string, string> properties)
        {
            if (Device.RuntimePlatform == "iOS")
                Analytics.TrackEvent("iOS " + info, properties);
            else
                Analytics.TrackEvent("Android " + info, properties);

            // The properties go only to App Center; the tracking service gets just the event name.
            DependencyService.Get<ITrackingUser>().LogEvent(info);
        }

        public async Task TrackMetricaConversao(MetricaConversao metricaConversao)
        {
            // Unlike the tag and comment calls, the metric travels as a Json.NET-serialised
            // request body.
            var metricaConversaoSerialized = JsonConvert.SerializeObject(metricaConversao);
            var content = new System.Net.Http.StringContent(metricaConversaoSerialized, System.Text.Encoding.UTF8, "application/json");
            string urlEndpoint =
            "https://metrics.example/api/PostConversao?code=YOUR_FUNCTION_KEY";
            await ServiceConnection.HttpClient.PostAsync(urlEndpoint, content);
        }

        public async Task SendTag(string tag, Guid chave)
        {
            var content = new System.Net.Http.StringContent("", System.Text.Encoding.UTF8, "application/json");
            string urlEndpoint =
            "https://workitems.example/api/PostTagWorkItem?code=YOUR_FUNCTION_KEY&Id=0&chave=[chave]&tag=[tag]"
            .Replace("[chave]", chave.ToString())
            .Replace("[tag]", tag);
            await ServiceConnection.HttpClient.PostAsync(urlEndpoint, content);
        }
    }
}
