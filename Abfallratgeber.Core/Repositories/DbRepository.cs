using Abfallratgeber.Interfaces.Repository;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Abfallratgeber.Repositories
{
    /// <summary>
    /// Base for all table repositories. Every access opens a fresh connection to the shared
    /// data.db, and DateTime values are stored as ticks so they keep full precision and compare
    /// correctly.
    /// </summary>
    public abstract class DbRepository<TEntity> : IDbRepository<TEntity> where TEntity : class, new()
    {
        readonly string _dbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "data.db");

        /// <summary>
        /// The table is created on construction, so any repository can be queried straight away.
        /// CreateTable leaves an existing table in place.
        /// </summary>
        protected DbRepository()
        {
            SqlConnection.CreateTable<TEntity>();
        }

        /// <summary>
        /// General SQL connection
        /// </summary>
        protected SQLiteAsyncConnection SqlConnectionAsync
        {
            get
            {
                return new SQLiteAsyncConnection(_dbPath, storeDateTimeAsTicks: true);
            }
        }

        /// <summary>
        /// General SQL synchron connection.
        /// Should only be used if nessessary
        /// </summary>
        protected SQLiteConnection SqlConnection
        {
            get
            {
                return new SQLiteConnection(_dbPath, storeDateTimeAsTicks: true);
            }
        }

        /// <summary>
        /// Returns a table query on the SQLite table for the entity
        /// </summary>
        protected TableQuery<TEntity> Table
        {
            get
            {
                return SqlConnection.Table<TEntity>();
            }
        }

        /// <summary>
        /// Returns a table query on the SQLite table for the entity
        /// </summary>
        protected AsyncTableQuery<TEntity> TableAsync
        {
            get
            {
                return SqlConnectionAsync.Table<TEntity>();
            }
        }

        /// <summary>
        /// Returns <c>true</c> if the table contains any entity.
        /// </summary>
        public async Task<bool> AnyAsync()
        {
            // Reads at most one row to test for emptiness instead of counting the table.
            return await TableAsync.FirstOrDefaultAsync() != null;
        }

        /// <summary>
        /// Returns <c>true</c> if any entity satisfies the given query.
        /// </summary>
        public async Task<bool> AnyAsync(Expression<Func<TEntity, bool>> predicate)
        {
            // True exactly when FirstOrDefaultAsync finds a row for the predicate.
            return await FirstOrDefaultAsync(predicate) != null;
        }

        /// <summary>
        /// Returns the first entity matching the given query or <c>null</c>
        /// </summary>
        public async Task<TEntity> FirstOrDefaultAsync(Expression<Func<TEntity, bool>> predicate)
        {
            return await TableAsync.FirstOrDefaultAsync(predicate);
        }

        /// <summary>
        /// Returns a list of all entities
        /// </summary>
        public async Task<IList<TEntity>> GetAllAsync()
        {
            return await TableAsync.ToListAsync();
        }

        /// <summary>
        /// Deletes all entities
        /// </summary>
        public async Task DeleteAllAsync()
        {
            await SqlConnectionAsync.DeleteAllAsync<TEntity>();
        }

        /// <summary>
        /// Deletes the given entity in the database
        /// </summary>
        public async Task DeleteAsync(TEntity entity)
        {
            await SqlConnectionAsync.DeleteAsync(entity);
        }

        /// <summary>
        /// Creates a new entity in the database
        /// </summary>
        public async Task AddAsync(TEntity entity)
        {
            await SqlConnectionAsync.InsertAsync(entity);
        }

        /// <summary>
        /// Returns the number of rows inserted.
        /// </summary>
        public async Task<int> AddRangeAsync(IList<TEntity> entities)
        {
            return await SqlConnectionAsync.InsertAllAsync(entities);
        }

        /// <summary>
        /// Synchronous counterpart of AddRangeAsync, for callers that cannot await.
        /// </summary>
        public int AddRange(IList<TEntity> entities)
        {
            return SqlConnection.InsertAll(entities);
        }

        /// <summary>
        /// Updates the given entity in the database
        /// </summary>
        public async Task UpdateAsync(TEntity entity)
        {
            await SqlConnectionAsync.UpdateAsync(entity);
        }

        /// <summary>
        /// Synchronous counterpart of UpdateAsync; matches the row by primary key.
        /// </summary>
        public void Update(TEntity entity)
        {
            SqlConnection.Update(entity);
        }
    }
}
