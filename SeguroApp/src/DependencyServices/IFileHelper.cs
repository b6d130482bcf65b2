/*
 * Platform file access: resolve a local path for a file name, save a stream asynchronously with a
 * string result, or write text content.
 */
using System.IO;
using System.Threading.Tasks;

namespace SeguroApp.DependencyServices
{
    public interface IFileHelper
    {
        string GetLocalFilePath(string filename);

        Task<string> SaveFileToDisk(Stream stream, string fileName);

        void WriteFile(string content);

    }
}
