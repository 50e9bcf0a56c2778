/*
 * Gets a remote file's last modified date; a null result makes SyncDataService skip the file.
 */
using System;
using System.Threading.Tasks;

namespace Abfallratgeber.Interfaces.Services
{
    public interface IRemoteFileInfoProvider
    {
        Task<DateTime?> GetLastModifiedDateAsync(string url);
    }
}
