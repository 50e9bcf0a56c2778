/*
 * The generic contract shared by the table repositories. TEntity must be a class with a
 * parameterless constructor. It offers existence checks, a first match by expression predicate,
 * listing, and adding, updating and deleting, with sync AddRange and Update beside the async
 * forms.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Abfallratgeber.Interfaces.Repository
{
    /// <summary>The operations every table repository offers.</summary>
    public interface IDbRepository<TEntity> where TEntity : class, new()
    {
        Task<bool> AnyAsync();
        Task<bool> AnyAsync(Expression<Func<TEntity, bool>> predicate);
        Task<TEntity> FirstOrDefaultAsync(Expression<Func<TEntity, bool>> predicate);
        Task<IList<TEntity>> GetAllAsync();
        Task DeleteAllAsync();
        Task DeleteAsync(TEntity entity);
        Task AddAsync(TEntity entity);
        Task<int> AddRangeAsync(IList<TEntity> entities);
        int AddRange(IList<TEntity> entities);
        Task UpdateAsync(TEntity entity);
        void Update(TEntity entity);
    }
}
