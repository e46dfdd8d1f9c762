// Stands in for the maker's paging helper (ApplyPaging, imported through QuaviNia.XTime.Module.Application.Contracts), which is not published.
using System.Linq;
using Volo.Abp.Application.Dtos;

namespace QuaviNia.XTime.Module.Application.Contracts
{
    /// <summary>
    /// Paging of queries by a paged request.
    /// </summary>
    public static class PagingExtensions
    {
        /// <summary>
        /// Skips SkipCount rows and takes MaxResultCount; Sorting is not applied (the caller orders the query).
        /// </summary>
        public static IQueryable<T> ApplyPaging<T>(this PagedAndSortedResultRequestDto request, IQueryable<T> query)
        {
            return query.Skip(request.SkipCount).Take(request.MaxResultCount);
        }
    }
}
