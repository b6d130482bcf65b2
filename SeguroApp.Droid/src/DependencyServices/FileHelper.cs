/*
 * Handles local files. SaveFileToDisk buffers a stream into a pdfjs subfolder of the app's
 * personal folder and returns the full path. GetLocalFilePath only builds a path in the personal
 * folder and does not touch the disk. WriteFile appends a line of text to log.txt in the public
 * Downloads directory.
 */
using System.IO;
using System.Threading.Tasks;
using Android.OS;
using SeguroApp.DependencyServices;

[assembly: Xamarin.Forms.Dependency(typeof(SeguroApp.Droid.DependencyServices.FileHelper))]
namespace SeguroApp.Droid.DependencyServices
{
    public class FileHelper : IFileHelper
    {
        /// <summary>
        /// Fixed when the object is built; SaveFileToDisk creates the folder on demand, so the
        /// first save works even when it does not exist yet.
        /// </summary>
        private readonly string _rootDir = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "pdfjs");

        public async Task<string> SaveFileToDisk(Stream pdfStream, string fileName)
        {
            if (!Directory.Exists(_rootDir))
            {
                Directory.CreateDirectory(_rootDir);
            }

            //guardar o arquivo
            var filePath = Path.Combine(_rootDir, fileName);

            using (var memoryStream = new MemoryStream())
            {
                await pdfStream.CopyToAsync(memoryStream);
                // WriteAllBytes replaces any existing file with the same name.
                File.WriteAllBytes(filePath, memoryStream.ToArray());
            }

            return filePath;

        }

        public string GetLocalFilePath(string filename)
        {
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            return Path.Combine(path, filename);
        }

        public void WriteFile(string content)
        {
            var downloadsPath = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath;
            var filePath = Path.Combine(downloadsPath, "log.txt");

            using (StreamWriter streamWriter = new StreamWriter(filePath, true))
            {
                // The append flag is true, so each call adds one line after the existing content.
                streamWriter.WriteLine(content);
            }
        }
    }
}
