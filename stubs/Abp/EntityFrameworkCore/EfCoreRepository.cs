// Replaces Volo.Abp.EntityFrameworkCore's generic repository (not served on NuGet).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities;

namespace Volo.Abp.Domain.Repositories.EntityFrameworkCore
{
    /// <summary>
    /// <see cref="IRepository{TEntity, TKey}"/> over a DbSet. Writes are saved by the unit of work at the end of the
    /// HTTP call, or at once with autoSave: true.
    /// </summary>
    public class EfCoreRepository<TDbContext, TEntity, TKey> : IRepository<TEntity, TKey>, ITransientDependency
        where TDbContext : DbContext
        where TEntity : class, IEntity<TKey>
    {
        public EfCoreRepository(TDbContext dbContext)
        {
            DbContext = dbContext;
        }

        protected TDbContext DbContext { get; }

        protected DbSet<TEntity> DbSet => DbContext.Set<TEntity>();

        public virtual Task<IQueryable<TEntity>> GetQueryableAsync()
        {
            return Task.FromResult<IQueryable<TEntity>>(DbSet);
        }

        public virtual Task<TEntity> FirstOrDefaultAsync(Expression<Func<TEntity, bool>> predicate)
        {
            return DbSet.FirstOrDefaultAsync(predicate);
        }

        /// <summary>
        /// The first match, or null.
        /// </summary>
        public virtual Task<TEntity> FindAsync(Expression<Func<TEntity, bool>> predicate)
        {
            // This stub returns the first of several matches. ABP's FindAsync with a predicate
            // uses SingleOrDefault, which throws when more than one row matches.
            return DbSet.FirstOrDefaultAsync(predicate);
        }

        public virtual async Task<TEntity> GetAsync(TKey id)
        {
            TEntity entity = await DbSet.FindAsync(id).ConfigureAwait(false);
            if (entity == null)
            {
                throw new EntityNotFoundException($"There is no such an entity. Entity type: {typeof(TEntity).FullName}, id: {id}");
            }

            return entity;
        }

        public virtual Task<List<TEntity>> GetListAsync()
        {
            return DbSet.ToListAsync();
        }

        public virtual Task<List<TEntity>> GetListAsync(Expression<Func<TEntity, bool>> predicate)
        {
            return DbSet.Where(predicate).ToListAsync();
        }

        public virtual async Task<TEntity> InsertAsync(TEntity entity, bool autoSave = false)
        {
            TEntity added = (await DbSet.AddAsync(entity).ConfigureAwait(false)).Entity;
            await SaveAsync(autoSave).ConfigureAwait(false);
            return added;
        }

        public virtual async Task<TEntity> UpdateAsync(TEntity entity, bool autoSave = false)
        {
            if (DbContext.Entry(entity).State == EntityState.Detached)
            {
                DbSet.Update(entity);
            }

            await SaveAsync(autoSave).ConfigureAwait(false);
            return entity;
        }

        /// <summary>
        /// Deletes the entity with that id; an unknown id does nothing.
        /// </summary>
        public virtual async Task DeleteAsync(TKey id, bool autoSave = false)
        {
            TEntity entity = await DbSet.FindAsync(id).ConfigureAwait(false);
            if (entity != null)
            {
                await DeleteAsync(entity, autoSave).ConfigureAwait(false);
            }
        }

        public virtual async Task DeleteAsync(TEntity entity, bool autoSave = false)
        {
            DbSet.Remove(entity);
            await SaveAsync(autoSave).ConfigureAwait(false);
        }

        public virtual async Task InsertManyAsync(IEnumerable<TEntity> entities, bool autoSave = false)
        {
            await DbSet.AddRangeAsync(entities).ConfigureAwait(false);
            await SaveAsync(autoSave).ConfigureAwait(false);
        }

        public virtual async Task UpdateManyAsync(IEnumerable<TEntity> entities, bool autoSave = false)
        {
            foreach (TEntity entity in entities)
            {
                if (DbContext.Entry(entity).State == EntityState.Detached)
                {
                    DbSet.Update(entity);
                }
            }

            await SaveAsync(autoSave).ConfigureAwait(false);
        }

        private Task SaveAsync(bool autoSave)
        {
            return autoSave ? DbContext.SaveChangesAsync() : Task.CompletedTask;
        }
    }
}
