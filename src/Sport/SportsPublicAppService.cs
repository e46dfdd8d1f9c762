/*
 * Serves the same page of normal-status sports as SportsAppService: filtered by channel, status
 * and an optional title keyword, and sorted by Sort descending. This class carries no Authorize
 * attribute and depends only on the sports repository.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Application.Dtos;
using System.Linq;
using Volo.Abp.Domain.Repositories;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using QuaviNia.XTime.SportAnalyse.Sport.Public.Dtos;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    public class SportsPublicAppService : SportAnalyseAppService, ISportsPublicAppService
    {
        private readonly ISportsRepository _sportsRepository;
        public SportsPublicAppService(ISportsRepository sportsRepository)
        {
            _sportsRepository = sportsRepository;
        }
        /// <summary>
        /// 获取分页
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual async Task<PagedResultDto<SportsPageResponseDto>> GetPageAsync(SportsPageRequestDto input)
        {
            var response = new PagedResultDto<SportsPageResponseDto>();
            var requestDto = new PagedAndSortedResultRequestDto();
            try
            {
                requestDto.MaxResultCount = input.PageSize;
                requestDto.SkipCount = input.GetSkipCount();

                var query = (await _sportsRepository.GetQueryableAsync()
                        .ConfigureAwait(false))
                    .Where(x => x.ChannelId == input.ChannelId)
                    .Where(x => x.Status == SportAnalyse.Public.CommonStatus.Normal)
                    .WhereIf(!string.IsNullOrEmpty(input.Keyword), s => s.Title.Contains(input.Keyword))
                    .OrderByDescending(x => x.Sort);

                // The total is counted before paging, so it reports all matches; 25 matches with
                // PageSize 10 give TotalCount 25 and at most 10 items.
                var count = query.Count();
                var list = query.PageBy(requestDto).ToList();
                var dtos = ObjectMapper.Map<List<Sports>, List<SportsPageResponseDto>>(list);
                response = new PagedResultDto<SportsPageResponseDto>(count, dtos);
                return response;
            }
            catch (Exception exc)
            {
                // Failures surface as UserFriendlyException carrying only the original message.
                throw new Volo.Abp.UserFriendlyException(exc.Message);
            }
        }
    }
}
