/*
 * Runs one sync pass over the mappings from DataSourceMappingProvider, one file at a time and in
 * mapping order. All collaborators are settable properties and must be set before ProcessAsync
 * runs. A single flag, gathered across files, decides whether the per-address rebuild runs after
 * the loop.
 */
using System;
using System.Threading.Tasks;
using Abfallratgeber.Excel.Interfaces;
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Interfaces.Services;

namespace Abfallratgeber.Services
{
    /// <summary>
    /// Downloads each remote file that changed since its last sync, imports it with its processor
    /// and records its date. A changed calendar or street file refreshes every saved address's
    /// areas, calendar and alarms.
    /// </summary>
    public class SyncDataService : ISyncDataService
    {
        /// <summary>The environment variable that points the sync at another remote folder.</summary>
        public const string RemoteFolderVariable = "ABFALLRATGEBER_FILES_URL";

        /// <summary>
        /// The file name is appended with no separator, so the folder must end with a slash.
        /// </summary>
        public static string RemoteFolder
            => Environment.GetEnvironmentVariable(RemoteFolderVariable) ?? "https://waste-guide.example/files/";

        public IDataSourceMappingProvider DataSourceMappingProvider { get; set; }
        public IRemoteFileInfoProvider RemoteFileInfoProvider { get; set; }
        public ISyncedExcelFileInfoRepository SyncedExcelFileInfoRepository { get; set; }
        public IFileDownloader FileDownloader { get; set; }
        public IFileService FileService { get; set; }
        public IUserAddressService UserAddressService { get; set; }
        public ICalendarService CalendarService { get; set; }
        public IReminderService ReminderService { get; set; }

        public async Task ProcessAsync()
        {
            var rebuildCalendars = false;
            foreach (var mapping in DataSourceMappingProvider.GetMapping())
            {
                // A failing file is logged and left for the next sync; the others go on.
                try
                {
                    var url = RemoteFolder + mapping.RemoteFileName;
                    var remoteDate = await RemoteFileInfoProvider.GetLastModifiedDateAsync(url);
                    var syncedDate = await SyncedExcelFileInfoRepository.GetLastModifiedDateOfSyncedFileAsync(mapping.RemoteFileName);
                    // Comparing with a null syncedDate gives false, so a file that was never
                    // synced is always fetched. A null remote date always skips. For example, a
                    // remote date one day after the stored date proceeds, while an equal date
                    // skips.
                    if (remoteDate == null || remoteDate <= syncedDate)
                        continue;

                    var data = await FileDownloader.DownloadAsync(url);
                    if (data == null)
                        continue;

                    var fullFilePath = FileService.Save(data, mapping.RemoteFileName);
                    // The finally deletes the saved copy even when processing throws. The
                    // exception then reaches the outer catch before the date is stored, so a
                    // failed import is retried on the next sync.
                    try
                    {
                        await mapping.SourceFileProcessor.ProcessAsync(fullFilePath);
                    }
                    finally
                    {
                        FileService.Remove(fullFilePath);
                    }
                    await SyncedExcelFileInfoRepository.SetLastModifiedDateOfSyncedFileAsync(mapping.RemoteFileName, remoteDate.Value);
                    // An address code file triggers the rebuild whatever its mapping flag says.
                    // The flag can only turn on, and only after a successful import.
                    rebuildCalendars |= mapping.TriggersCalendarRebuild || mapping.SourceFileProcessor is IAddressCodeFileProcessor;
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Sync of {mapping.RemoteFileName} failed: {ex.Message}");
                }
            }

            if (rebuildCalendars)
            {
                // This runs even when some files failed. It has no catch of its own, so an error
                // here leaves ProcessAsync and the remaining addresses are not processed.
                foreach (var address in await UserAddressService.GetUserAddressesAsync())
                {
                    await UserAddressService.UpdateAddressAsync(address.Id);
                    await CalendarService.CreateCalendarByUserAddressIdAsync(address.Id);
                    await ReminderService.CreateAlarmRemindersForAllUserRemindersAsync(address.Id);
                }
            }
        }
    }
}
