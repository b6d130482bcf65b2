// Stands in for Xam.Plugin.Media (Plugin.Media, Plugin.Media.Abstractions), which no registry here
// serves. The photo the user picks from the gallery or takes with the camera is the device's: the
// device program sets CrossMedia.Current.PhotoPath to an image file, which is then read for real.
// With none set, picking or taking returns null, as when the user cancels.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public class StoreCameraMediaOptions
    {
        public bool SaveToAlbum { get; set; }
        public string Directory { get; set; }
        public bool AllowCropping { get; set; }
        public bool RotateImage { get; set; }
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        /// <summary>
        /// A new stream over the file on each call.
        /// </summary>
        public Stream GetStream()
        {
            return File.OpenRead(Path);
        }

        public void Dispose()
        {
        }
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static MediaImplementation Current { get; } = new MediaImplementation();
    }

    public class MediaImplementation
    {
        /// <summary>
        /// The image file the user picks or takes next; null when the user cancels.
        /// </summary>
        public string PhotoPath { get; set; }

        // The device has a gallery and a camera unless the device program says otherwise.
        public bool IsPickPhotoSupported { get; set; } = true;
        public bool IsTakePhotoSupported { get; set; } = true;
        public bool IsCameraAvailable { get; set; } = true;

        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        public Task<MediaFile> PickPhotoAsync()
        {
            Console.WriteLine($"[Media] PickPhotoAsync: {PhotoPath ?? "cancelled"}");
            return Task.FromResult(PhotoPath == null ? null : new MediaFile(PhotoPath));
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            Console.WriteLine($"[Media] TakePhotoAsync (SaveToAlbum={options.SaveToAlbum}, Directory={options.Directory}): {PhotoPath ?? "cancelled"}");
            return Task.FromResult(PhotoPath == null ? null : new MediaFile(PhotoPath));
        }
    }
}
