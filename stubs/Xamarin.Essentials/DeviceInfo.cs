// Stands in for the device part of Xamarin.Essentials' DeviceInfo and AppInfo (the served assembly
// only throws on this machine). The device is a phone run by this machine: its name, OS version,
// maker and model are read from this machine ("unknown" where it does not say, as Android's Build
// does), and the app's version is that of the program running it.
using System;
using System.IO;
using System.Reflection;

namespace Xamarin.Essentials
{
    public enum DeviceType
    {
        Unknown = 0,
        Physical = 1,
        Virtual = 2
    }

    public readonly struct DeviceIdiom : IEquatable<DeviceIdiom>
    {
        readonly string deviceIdiom;

        DeviceIdiom(string deviceIdiom)
        {
            this.deviceIdiom = deviceIdiom;
        }

        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        public bool Equals(DeviceIdiom other) => deviceIdiom == other.deviceIdiom;

        public override bool Equals(object obj) => obj is DeviceIdiom other && Equals(other);

        public override int GetHashCode() => deviceIdiom?.GetHashCode() ?? 0;

        public override string ToString() => deviceIdiom ?? string.Empty;
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string devicePlatform;

        DevicePlatform(string devicePlatform)
        {
            this.devicePlatform = devicePlatform;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public bool Equals(DevicePlatform other) => devicePlatform == other.devicePlatform;

        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        public override int GetHashCode() => devicePlatform?.GetHashCode() ?? 0;

        public override string ToString() => devicePlatform ?? string.Empty;
    }

    public static class DeviceInfo
    {
        public static string Model => Ler("/sys/class/dmi/id/product_name");

        public static string Manufacturer => Ler("/sys/class/dmi/id/sys_vendor");

        public static string Name => Environment.MachineName;

        public static Version Version => Environment.OSVersion.Version;

        public static DevicePlatform Platform => DevicePlatform.Android;

        public static DeviceIdiom Idiom => DeviceIdiom.Phone;

        // A phone that is a program on this machine, not a handset.
        public static DeviceType DeviceType => DeviceType.Virtual;

        static string Ler(string arquivo) =>
            File.Exists(arquivo) ? File.ReadAllText(arquivo).Trim() : "unknown";
    }

    public static class AppInfo
    {
        public static string VersionString => Assembly.GetEntryAssembly()?.GetName().Version?.ToString();
    }
}
