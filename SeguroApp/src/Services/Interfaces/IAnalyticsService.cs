/*
 * Internal analytics contract that logs info text, optionally with string properties. It
 * asynchronously sends tags or comments linked to a profile id and Guid key, and tracks a
 * MetricaConversao. The alias pins MetricaConversao to the SeguroApp.Models type.
 */
using MetricaConversao = SeguroApp.Models.MetricaConversao;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SeguroApp.Services.Interfaces
{
    interface IAnalyticsService
    {
        void TrackInfo(string info);

        void TrackInfo(string info, Dictionary<string, string> properties);

        Task SendTag(string tag, long perfilId, Guid chave);

        Task SendTag(string tag, Guid chave);

        Task AddComentarioWorkItem(string comentario, long perfilId, Guid chave);

        Task TrackMetricaConversao(MetricaConversao metricaConversao);
    }
}
