/*
 * Keeps each synced file's last modified date by file name. SyncDataService skips a file unless
 * its remote date is newer than this one.
 */
using System;
using System.Threading.Tasks;
using Abfallratgeber.Models;

namespace Abfallratgeber.Interfaces.Repository
{
    public interface ISyncedExcelFileInfoRepository : IDbRepository<SyncedExcelFileInfo>
    {
        Task<DateTime?> GetLastModifiedDateOfSyncedFileAsync(string fileName);
        Task SetLastModifiedDateOfSyncedFileAsync(string fileName, DateTime dateTime);
    }
}
