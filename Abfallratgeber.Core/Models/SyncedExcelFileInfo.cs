/*
 * The sync record for one file: an auto-increment key, the file name, the remote last modified
 * date, and when the record was last updated.
 */
using System;
using SQLite;

namespace Abfallratgeber.Models
{
    public class SyncedExcelFileInfo
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string ExcelFileName { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public DateTime LastUpdatedDateTime { get; set; }
    }
}
