// Replaces the PageBy(request) overload of Volo.Abp.Ddd.Application.Contracts (not served on NuGet); Core has only PageBy(int, int).
using Volo.Abp.Application.Dtos;

namespace System.Linq
{
    /// <summary>
    /// Paging of a query by a paged request.
    /// </summary>
    public static class AbpPagedRequestQueryableExtensions
    {
        /// <summary>
        /// Skips request.SkipCount rows and takes request.MaxResultCount; Sorting is not applied.
        /// </summary>
        public static IQueryable<T> PageBy<T>(this IQueryable<T> query, PagedAndSortedResultRequestDto request)
        {
            return query.Skip(request.SkipCount).Take(request.MaxResultCount);
        }
    }
}
