/*
 * Public listing of per-section probability statistics for soccer matches, without the Authorize
 * attribute of the admin service. GetPageAsync inner-joins statistics rows to active sections of
 * the two soccer section types and counts the joined rows. It returns one page ordered by the
 * chosen play type's probability or by match time. Each row exposes only the section id, event
 * name, score and the three probabilities, leaving out the entity id and the right and total
 * counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.SportAnalyse.Enum;
using QuaviNia.XTime.SportAnalyse.Sport.App.Dtos;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    public class SectionProbabilityStatisticsAppService : SportAnalyseAppService, ISectionProbabilityStatisticsAppService
    {
        private readonly ISectionProbabilityStatisticsRepository _sectionProbabilityStatisticsRepository;
        private readonly ISectionsRepository _sectionsRepository;

        public SectionProbabilityStatisticsAppService(ISectionProbabilityStatisticsRepository sectionProbabilityStatisticsRepository
            , ISectionsRepository sectionsRepository)
        {
            _sectionProbabilityStatisticsRepository = sectionProbabilityStatisticsRepository;
            _sectionsRepository = sectionsRepository;
        }

        /// <summary>
        /// 获取分页数据
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual async Task<PagedResultDto<SectionProbabilityStatisticsPageResponseDto>> GetPageAsync(SectionProbabilityStatisticsPageRequestDto input)
        {
            var sorting = "CreationTime DESC";

            var sectionProbabilityStatistics = await _sectionProbabilityStatisticsRepository.GetQueryableAsync();
            var sections = await this._sectionsRepository.GetQueryableAsync();
            // Statistics are not filtered by status; a row survives only if its section is active
            // and of one of the two soccer section types.
            var query = from s in sections
                        .Where(w => w.Status == EntityStatus.Yes && new[] { BallGameType.SoccerConfrontHistory, BallGameType.SoccerGScore }.Contains(w.SectionType))
                        join o in sectionProbabilityStatistics on s.Id equals o.SectionId
                        select new { sectionProbabilityStatistics = o, Sections = s };

            var pagedRequest = new PagedAndSortedResultRequestDto() { MaxResultCount = input.MaxResultCount, SkipCount = input.SkipCount, Sorting = sorting };

            // TotalCount covers every joined row and is taken before Skip and Take.
            var totalCount = query.Count();

            // A null SortType means descending; values other than Asc and Desc use the default
            // branch, which orders by date.
            int sortType = (int)SortType.Desc;
            if (input.SortType != null)
            {
                sortType = (int)input.SortType;
            }

            List<SectionProbabilityStatisticsPageResponseDto> result;
            // When nothing matches, the result has TotalCount 0 and Items null rather than an
            // empty list.
            if (totalCount == 0)
            {
                return new PagedResultDto<SectionProbabilityStatisticsPageResponseDto>() { TotalCount = 0, Items = null };
            }
            // WLDWINORLOSER1 sorts by PlayType1Probability and DXWINORLOSER2 by
            // PlayType2Probability; any other value sorts by WinOrLoseScoreProbability.
            var playType = (PlayType)input.PlayType;
            switch (sortType)
            {
                // Lowest probability first. Under DXWINORLOSER2, PlayType2Probability values 0.3,
                // 0.9 and 0.6 order as 0.3, 0.6, 0.9, and SkipCount 1 with MaxResultCount 1
                // returns only the 0.6 row.
                case (int)SortType.Asc:
                    result = query.OrderBy(o => playType == PlayType.WLDWINORLOSER1 ? o.sectionProbabilityStatistics.PlayType1Probability
                    : playType == PlayType.DXWINORLOSER2 ? o.sectionProbabilityStatistics.PlayType2Probability
                    : o.sectionProbabilityStatistics.WinOrLoseScoreProbability).Skip(pagedRequest.SkipCount).Take(pagedRequest.MaxResultCount).Select(x => new SectionProbabilityStatisticsPageResponseDto
                    {
                        SectionId = x.sectionProbabilityStatistics.SectionId,
                        EventName = x.Sections.EventName,
                        SectionScore = x.Sections.SectionScore,
                        PlayType1Probability = x.sectionProbabilityStatistics.PlayType1Probability,
                        PlayType2Probability = x.sectionProbabilityStatistics.PlayType2Probability,
                        PlayType3Probability = x.sectionProbabilityStatistics.WinOrLoseScoreProbability,
                    }).ToList();
                    break;
                // Highest probability first; this is the branch used when the request gives no
                // SortType.
                case (int)SortType.Desc:
                    result = query.OrderByDescending(o => playType == PlayType.WLDWINORLOSER1 ? o.sectionProbabilityStatistics.PlayType1Probability
                    : playType == PlayType.DXWINORLOSER2 ? o.sectionProbabilityStatistics.PlayType2Probability
                    : o.sectionProbabilityStatistics.WinOrLoseScoreProbability).Skip(pagedRequest.SkipCount).Take(pagedRequest.MaxResultCount).Select(x => new SectionProbabilityStatisticsPageResponseDto
                    {
                        SectionId = x.sectionProbabilityStatistics.SectionId,
                        EventName = x.Sections.EventName,
                        SectionScore = x.Sections.SectionScore,
                        PlayType1Probability = x.sectionProbabilityStatistics.PlayType1Probability,
                        PlayType2Probability = x.sectionProbabilityStatistics.PlayType2Probability,
                        PlayType3Probability = x.sectionProbabilityStatistics.WinOrLoseScoreProbability,
                    }).ToList();
                    break;
                // Play type plays no part here, and rows come newest SectionDatetime first. As in
                // the other branches, PlayType3Probability is filled from
                // WinOrLoseScoreProbability.
                default:
                    result = query.OrderByDescending(o => o.Sections.SectionDatetime).Skip(pagedRequest.SkipCount).Take(pagedRequest.MaxResultCount).Select(x => new SectionProbabilityStatisticsPageResponseDto
                    {
                        SectionId = x.sectionProbabilityStatistics.SectionId,
                        EventName = x.Sections.EventName,
                        SectionScore = x.Sections.SectionScore,
                        PlayType1Probability = x.sectionProbabilityStatistics.PlayType1Probability,
                        PlayType2Probability = x.sectionProbabilityStatistics.PlayType2Probability,
                        PlayType3Probability = x.sectionProbabilityStatistics.WinOrLoseScoreProbability,
                    }).ToList();
                    break;
            }

            // Items holds at most MaxResultCount rows in the order chosen above, while TotalCount
            // still reports the full joined count.
            return new PagedResultDto<SectionProbabilityStatisticsPageResponseDto>
            {
                TotalCount = totalCount,
                Items = result
            };
        }
    }
}
