/*
 * Returns one page of VIP card groups for a single sport, filtered and sorted, for admin callers.
 * GetPageAsync builds a query on the repository, counts the matches, takes the requested page and
 * maps the entities to response DTOs. Any exception along the way is rethrown as a
 * UserFriendlyException carrying the original message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.SportAnalyse.VipCard.Admin.Dtos;

namespace QuaviNia.XTime.SportAnalyse.VipCard
{
    public class VipCardGroupsAdminAppService : SportAnalyseAppService, IVipCardGroupsAdminAppService
    {
        private readonly IVipCardGroupsRepository _vipCardGroupsRepository;

        public VipCardGroupsAdminAppService(IVipCardGroupsRepository vipCardGroupsRepository)
        {
            _vipCardGroupsRepository = vipCardGroupsRepository;
        }

        public virtual async Task<PagedResultDto<VipCardGroupsPageResponseDto>> GetPageAsync(VipCardGroupsPageRequestDto input)
        {
            var pageResult = new PagedResultDto<VipCardGroupsPageResponseDto>();
            // Carries the page size and skip count into PageBy; for example, a PageSize of 20 with
            // a skip count of 40 yields rows 41 to 60.
            var sortedResult = new PagedAndSortedResultRequestDto();

            try
            {
                sortedResult.MaxResultCount = input.PageSize;
                sortedResult.SkipCount = input.GetSkipCount();

                var queryable = await _vipCardGroupsRepository.GetQueryableAsync().ConfigureAwait(false);
                // SportId always filters the rows, while Status and Keyword narrow them only when
                // supplied, with Keyword matched as a substring of Title. Sorting on Id after Sort
                // keeps the order stable when Sort values tie.
                var query = queryable.Where(x => x.SportId == input.SportId)
                    .WhereIf(input.Status.HasValue, x => x.Status == input.Status)
                    .WhereIf(!string.IsNullOrEmpty(input.Keyword), x => x.Title.Contains(input.Keyword))
                    .OrderByDescending(x => x.Sort).ThenBy(x => x.Id);

                // Counted before paging, so the total covers every matching row, not just this
                // page.
                var count = query.Count();
                var entities = query.PageBy(sortedResult).ToList();
                var items = ObjectMapper.Map<List<VipCardGroups>, List<VipCardGroupsPageResponseDto>>(entities);

                pageResult = new PagedResultDto<VipCardGroupsPageResponseDto>(count, items);
            }
            catch (System.Exception ex)
            {
                throw new Volo.Abp.UserFriendlyException(ex.Message);
            }

            return pageResult;
        }
    }
}
