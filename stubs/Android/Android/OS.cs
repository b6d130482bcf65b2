// Stands in for Android.OS.Bundle (string values by key) and Android.OS.Environment (the
// public folders of external storage, under HeadlessDevice.ExternalStorageDirectory; like a
// device's, they exist).
using System.Collections.Generic;
using System.IO;
using Xamarin.Forms.Platform.Android;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public void PutString(string key, string value) => _values[key] = value;

        public string GetString(string key) => _values.TryGetValue(key, out var value) ? value : null;

        public ICollection<string> KeySet() => _values.Keys;
    }

    public static class Environment
    {
        public const string DirectoryDownloads = "Download";

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            var path = Path.Combine(HeadlessDevice.ExternalStorageDirectory, type);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }
}
