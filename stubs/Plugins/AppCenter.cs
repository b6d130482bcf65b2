// Stands in for Microsoft.AppCenter, Microsoft.AppCenter.Analytics and Microsoft.AppCenter.Crashes,
// which no registry here serves. Nothing is sent anywhere: each call is written to the console
// and kept in a public list, so a run or a test can see what the app reported.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>
        /// The services started, in order; UserId is the last one set.
        /// </summary>
        public static List<Type> Started { get; } = new List<Type>();
        public static string UserId { get; private set; }

        public static void Start(string appSecret, params Type[] services)
        {
            lock (Started)
            {
                Started.AddRange(services);
            }
            Console.WriteLine($"[AppCenter] Start {string.Join(", ", services.Select(s => s.Name))}");
        }

        public static void SetUserId(string userId)
        {
            UserId = userId;
            Console.WriteLine($"[AppCenter] SetUserId {userId}");
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        /// <summary>
        /// Every event tracked, with its properties (null when none were given).
        /// </summary>
        public static List<(string Name, IDictionary<string, string> Properties)> Events { get; } =
            new List<(string Name, IDictionary<string, string> Properties)>();

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            lock (Events)
            {
                Events.Add((name, properties));
            }
            var texto = properties == null ? "" : " " + string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}"));
            Console.WriteLine($"[Analytics] {name}{texto}");
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    /// <summary>
    /// Only named as a service to start.
    /// </summary>
    public static class Crashes
    {
    }
}
