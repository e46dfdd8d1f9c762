// Replaces Volo.Abp.Ddd.Domain's IAsyncQueryableExecuter (not served on NuGet).
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Query;

namespace Volo.Abp.Linq
{
    /// <summary>
    /// Runs a query asynchronously when EF Core provides it, synchronously otherwise.
    /// </summary>
    public interface IAsyncQueryableExecuter
    {
        Task<int> CountAsync<T>(IQueryable<T> queryable);

        Task<long> LongCountAsync<T>(IQueryable<T> queryable);

        Task<List<T>> ToListAsync<T>(IQueryable<T> queryable);

        /// <summary>
        /// The first row, or default when there is none.
        /// </summary>
        Task<T> FirstOrDefaultAsync<T>(IQueryable<T> queryable);
    }

    /// <summary>
    /// Uses EF Core's async operators when the query provider is EF Core's.
    /// </summary>
    public class AsyncQueryableExecuter : IAsyncQueryableExecuter
    {
        public Task<int> CountAsync<T>(IQueryable<T> queryable)
        {
            return IsEf(queryable) ? EntityFrameworkQueryableExtensions.CountAsync(queryable) : Task.FromResult(queryable.Count());
        }

        public Task<long> LongCountAsync<T>(IQueryable<T> queryable)
        {
            return IsEf(queryable) ? EntityFrameworkQueryableExtensions.LongCountAsync(queryable) : Task.FromResult(queryable.LongCount());
        }

        public Task<List<T>> ToListAsync<T>(IQueryable<T> queryable)
        {
            return IsEf(queryable) ? EntityFrameworkQueryableExtensions.ToListAsync(queryable) : Task.FromResult(queryable.ToList());
        }

        public Task<T> FirstOrDefaultAsync<T>(IQueryable<T> queryable)
        {
            return IsEf(queryable) ? EntityFrameworkQueryableExtensions.FirstOrDefaultAsync(queryable) : Task.FromResult(queryable.FirstOrDefault());
        }

        private static bool IsEf<T>(IQueryable<T> queryable)
        {
            return queryable.Provider is IAsyncQueryProvider;
        }
    }
}
