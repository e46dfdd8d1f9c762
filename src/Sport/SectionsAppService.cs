/*
 * Pages a sport's enabled sections for authenticated callers. The hot flag and title keyword
 * filters apply only when supplied, and results are ordered by Sort, highest first. Any failure
 * while querying or mapping is rethrown as a UserFriendlyException logged at warning level.
 */
using Microsoft.AspNetCore.Authorization;
using Volo.Abp;
using Volo.Abp.Application.Dtos;
using System.Linq;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuaviNia.XTime.SportAnalyse.Sport.App.Dtos;
using QuaviNia.XTime.Sport.Model;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    [Microsoft.AspNetCore.Authorization.Authorize]
    public class SectionsAppService : SportAnalyseAppService, ISectionsAppService
    {
        private readonly ISectionsRepository _sectionsRepository;

        public SectionsAppService(ISectionsRepository sectionsRepository) : base()
        {
            _sectionsRepository = sectionsRepository;
        }

        /// <summary>
        /// Returns the total match count alongside one page of mapped dtos.
        /// </summary>
        public virtual async Task<PagedResultDto<SectionsPageResponseDto>> GetPageAsync(SectionsPageRequestDto input)
        {
            var response = new PagedResultDto<SectionsPageResponseDto>();
            var requestDto = new PagedAndSortedResultRequestDto();

            try
            {
                requestDto.MaxResultCount = input.PageSize;
                requestDto.SkipCount = input.GetSkipCount();

                // Status is compared as integers. With IsHot null and Keyword empty, every enabled
                // section of the sport matches; Keyword "cup" keeps only titles containing "cup".
                var query = (await _sectionsRepository.GetQueryableAsync()).Where(x => x.SportId == input.SportId)
                    .Where(x => (int)x.Status == (int)SectionStatus.ENABLED)
                    .WhereIf(input.IsHot.HasValue, x => x.IsHot == input.IsHot)
                    .WhereIf(!string.IsNullOrEmpty(input.Keyword), s => s.Title.Contains(input.Keyword)).OrderByDescending(x => x.Sort);

                // Counted before paging so the total reflects all matches.
                long count = query.Count();
                var list = query.PageBy(requestDto).ToList();
                var dtos = ObjectMapper.Map<List<Sections>, List<SectionsPageResponseDto>>(list);
                response = new PagedResultDto<SectionsPageResponseDto>(count, dtos);
                return response;
            }
            catch (Exception ex)
            {
                // Only the original message is carried over; error code, details and inner
                // exception are passed as null.
                throw new UserFriendlyException(ex.Message, null, null, null, LogLevel.Warning);
            }
        }



    }
}
