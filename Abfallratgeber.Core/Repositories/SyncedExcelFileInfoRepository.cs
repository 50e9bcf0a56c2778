/*
 * Stores, per Excel file name, the last-modified date that was synced, so later syncs can compare
 * against it. GetLastModifiedDateOfSyncedFileAsync returns the stored date, or null when the name
 * is unknown. SetLastModifiedDateOfSyncedFileAsync updates the existing row for the name, or
 * inserts a new one when there is none, so it works as an upsert keyed by ExcelFileName.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Models;

namespace Abfallratgeber.Repositories
{
    public class SyncedExcelFileInfoRepository : DbRepository<SyncedExcelFileInfo>, ISyncedExcelFileInfoRepository
    {
        public async Task<DateTime?> GetLastModifiedDateOfSyncedFileAsync(string fileName)
        {
            var syncedFile = await SqlConnectionAsync.Table<SyncedExcelFileInfo>().Where(s => s.ExcelFileName == fileName).FirstOrDefaultAsync();

            // Returns null when no row exists for fileName, which tells callers that the file has
            // never been synced.
            return syncedFile?.LastModifiedDate;
        }

        public async Task SetLastModifiedDateOfSyncedFileAsync(string fileName, DateTime dateTime)
        {
            var syncedFile = await SqlConnectionAsync.Table<SyncedExcelFileInfo>().Where(s => s.ExcelFileName == fileName).FirstOrDefaultAsync();
            if(syncedFile != null)
            {
                syncedFile.LastModifiedDate = dateTime;
                // LastUpdatedDateTime records the local time of this call, which is separate from
                // the file's own modified date.
                syncedFile.LastUpdatedDateTime = DateTime.Now;
                await SqlConnectionAsync.UpdateAsync(syncedFile);
            }
            else
            {
                // The first call for a name creates its row, so later calls take the update
                // branch.
                var itemToSave = new SyncedExcelFileInfo
                {
                    ExcelFileName = fileName,
                    LastModifiedDate = dateTime,
                    LastUpdatedDateTime = DateTime.Now
                };
                await SqlConnectionAsync.InsertAsync(itemToSave);
            }
        }
    }
}
