/*
 * Returns one page of normal-status sports for a channel to authorized callers. Results can be
 * narrowed by a keyword in the title and are ordered by Sort from highest to lowest. The query is
 * built once and run twice, first for the total count and then for the requested page, and the
 * rows are mapped to DTOs.
 */
using System;
using System.Collections.Generic;
using QuaviNia.XTime.SportAnalyse.Sport.App.Dtos;
using Volo.Abp.Application.Dtos;
using System.Linq;
using Volo.Abp.Domain.Repositories;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    [Authorize]
    public class SportsAppService : SportAnalyseAppService, ISportsAppService
    {
        private readonly ISportsRepository _sportsRepository;
        private readonly Module.Module.IModulesRepository _modulesRepository;
        private readonly Site.Site.IChannelsRepository _channelsRepository;

        public SportsAppService(
            ISportsRepository sportsRepository,
            Module.Module.IModulesRepository modulesRepository,
            Site.Site.IChannelsRepository channelsRepository)
        {
            _sportsRepository = sportsRepository;
            _modulesRepository = modulesRepository;
            _channelsRepository = channelsRepository;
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
                // Page size and skip count come from input. PageBy applies them to the ordered
                // query.
                requestDto.MaxResultCount = input.PageSize;
                requestDto.SkipCount = input.GetSkipCount();

                // The keyword filter applies only when Keyword is non-empty. Rows with equal Sort
                // have no further order between them.
                var query = (await _sportsRepository.GetQueryableAsync()
                        .ConfigureAwait(false))
                    .Where(x => x.ChannelId == input.ChannelId)
                    .Where(x => x.Status == SportAnalyse.Public.CommonStatus.Normal)
                    .WhereIf(!string.IsNullOrEmpty(input.Keyword), s => s.Title.Contains(input.Keyword))
                    .OrderByDescending(x => x.Sort);

                // Count runs over the filtered query before paging, so TotalCount is the full
                // match count, not the page length.
                var count = query.Count();
                var list = query.PageBy(requestDto).ToList();
                var dtos = ObjectMapper.Map<List<Sports>, List<SportsPageResponseDto>>(list);
                response = new PagedResultDto<SportsPageResponseDto>(count, dtos);
                return response;
            }
            catch (Exception exc)
            {
                // Any failure is rethrown as UserFriendlyException carrying only the original
                // message; the original exception type and stack trace are not kept.
                throw new Volo.Abp.UserFriendlyException(exc.Message);
            }
        }
    }
}
