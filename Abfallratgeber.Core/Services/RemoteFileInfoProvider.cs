/*
 * Sends an HTTP HEAD request with a 30-second timeout and returns the response's Last-Modified
 * content header as a DateTime, or null when it is absent.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Abfallratgeber.Interfaces.Services;

namespace Abfallratgeber.Services
{
	public class RemoteFileInfoProvider : IRemoteFileInfoProvider
	{
		public async Task<DateTime?> GetLastModifiedDateAsync(string url)
		{
			using var httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
			using var request = new HttpRequestMessage(HttpMethod.Head, url);
			using var response = await httpClient.SendAsync(request);

			return response.Content.Headers.LastModified?.DateTime;
		}
	}
}
