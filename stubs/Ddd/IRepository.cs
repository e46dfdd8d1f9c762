// Replaces Volo.Abp.Ddd.Domain (not served on NuGet): the generic repository the project's repositories extend.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Volo.Abp.Domain.Entities;

namespace Volo.Abp.Domain.Repositories
{
    /// <summary>
    /// Reads and writes one entity type; autoSave saves at once, else at the end of the unit of work.
    /// </summary>
    public interface IRepository<TEntity, TKey>
        where TEntity : class, IEntity<TKey>
    {
        Task<IQueryable<TEntity>> GetQueryableAsync();

        Task<TEntity> FirstOrDefaultAsync(Expression<Func<TEntity, bool>> predicate);

        Task<TEntity> FindAsync(Expression<Func<TEntity, bool>> predicate);

        /// <summary>
        /// The entity with that id; EntityNotFoundException when there is none.
        /// </summary>
        Task<TEntity> GetAsync(TKey id);

        Task<List<TEntity>> GetListAsync();

        Task<List<TEntity>> GetListAsync(Expression<Func<TEntity, bool>> predicate);

        Task<TEntity> InsertAsync(TEntity entity, bool autoSave = false);

        Task<TEntity> UpdateAsync(TEntity entity, bool autoSave = false);

        Task DeleteAsync(TKey id, bool autoSave = false);

        Task DeleteAsync(TEntity entity, bool autoSave = false);

        Task InsertManyAsync(IEnumerable<TEntity> entities, bool autoSave = false);

        Task UpdateManyAsync(IEnumerable<TEntity> entities, bool autoSave = false);
    }
}
