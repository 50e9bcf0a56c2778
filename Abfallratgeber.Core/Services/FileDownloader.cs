/*
 * Downloads a URL's body as bytes with a new HttpClient and a two-minute timeout. Network failures
 * and timeouts surface as exceptions.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Abfallratgeber.Interfaces.Services;

namespace Abfallratgeber.Services
{
    public class FileDownloader : IFileDownloader
    {
        public async Task<byte[]> DownloadAsync(string url)
        {
            using(var httpClient = new HttpClient() { Timeout = TimeSpan.FromMinutes(2)})
            {
                using(var response = await httpClient.GetAsync(url))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        return await response.Content.ReadAsByteArrayAsync();
                    }
                }
            }

            // Reached only when the response had a non-success status code.
            return null;
        }
    }
}
