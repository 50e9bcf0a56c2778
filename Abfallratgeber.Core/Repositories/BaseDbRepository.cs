using System;
using System.IO;
using SQLite;

namespace Abfallratgeber.Repositories
{
    /// <summary>
    /// Each property read opens a new connection to the same data.db file; none is cached or
    /// disposed here.
    /// </summary>
    public class BaseDbRepository
    {
        /// <summary>
        /// Full path to data.db
        /// </summary>
        readonly string _dbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "data.db");

        /// <summary>
        /// General SQL connection
        /// </summary>
        protected SQLiteAsyncConnection SqlConnection
        {
            get
            {
                return new SQLiteAsyncConnection(_dbPath, storeDateTimeAsTicks: true);
            }
        }

        /// <summary>
        /// General SQL synchron connection
        /// </summary>
        protected SQLiteConnection SqlSyncConnection
        {
            get
            {
                return new SQLiteConnection(_dbPath, storeDateTimeAsTicks: true);
            }
        }
    }
}
