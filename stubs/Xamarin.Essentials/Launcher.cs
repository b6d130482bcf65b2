// Stands in for the device part of Xamarin.Essentials' Launcher (the served assembly only throws
// on this machine). There is no other app here to open a link with: each URL the app opens is
// written to the console and kept in Opened, for the device program to print.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static List<Uri> Opened { get; } = new List<Uri>();

        public static Task OpenAsync(string uri)
        {
            return OpenAsync(new Uri(uri));
        }

        public static Task OpenAsync(Uri uri)
        {
            lock (Opened)
            {
                Opened.Add(uri);
            }
            Console.WriteLine($"[Launcher] {uri}");
            return Task.CompletedTask;
        }
    }
}
