/*
 * Downloads a URL's content as bytes; SyncDataService skips the file when the result is null.
 */
using System.Threading.Tasks;

namespace Abfallratgeber.Interfaces.Services
{
    public interface IFileDownloader
    {
        Task<byte[]> DownloadAsync(string url);
    }
}
