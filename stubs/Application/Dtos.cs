// Replaces Volo.Abp.Ddd.Application.Contracts (not served on NuGet): the paging and entity DTO bases.
using System.Collections.Generic;

namespace Volo.Abp.Application.Dtos
{
    /// <summary>
    /// A DTO with a key.
    /// </summary>
    public interface IEntityDto<TKey>
    {
        TKey Id { get; set; }
    }

    /// <summary>
    /// Base of a DTO with a key.
    /// </summary>
    public class EntityDto<TKey> : IEntityDto<TKey>
    {
        public TKey Id { get; set; }
    }

    /// <summary>
    /// A request for one page in a given order.
    /// </summary>
    public class PagedAndSortedResultRequestDto
    {
        public int SkipCount { get; set; }

        public int MaxResultCount { get; set; } = 10;

        public string Sorting { get; set; }
    }

    /// <summary>
    /// One page of items and the count of all of them.
    /// </summary>
    public class PagedResultDto<T>
    {
        public long TotalCount { get; set; }

        public IReadOnlyList<T> Items { get; set; } = new List<T>();

        public PagedResultDto()
        {
        }

        public PagedResultDto(long totalCount)
        {
            TotalCount = totalCount;
        }

        public PagedResultDto(long totalCount, IReadOnlyList<T> items)
        {
            TotalCount = totalCount;
            Items = items;
        }
    }
}

namespace Volo.Abp.Application.Services
{
    /// <summary>
    /// Marks an application service: every public method is served over HTTP.
    /// </summary>
    public interface IApplicationService : IRemoteService
    {
    }
}
