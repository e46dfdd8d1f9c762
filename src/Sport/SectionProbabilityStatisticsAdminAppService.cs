/*
 * Admin-only counterpart of the probability-statistics listing, plus creation of statistics rows.
 * GetPageAsync inner-joins statistics to active sections of the two soccer section types and
 * counts the matches. It then loads one page, ordered either by the requested play type's
 * probability (ascending or descending) or by match time. InsertAsync and InsertManyAsync pass
 * each request's section id and right/total counts to SectionProbabilityStatisticsManager to build
 * the entity, then store it through the repository. The page DTO here includes the ids and the
 * right and total counts alongside the probabilities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.SportAnalyse.Enum;
using QuaviNia.XTime.SportAnalyse.Sport.Admin.Dtos;
using QuaviNia.XTime.SportAnalyse.Sport.Manager;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// The ASP.NET Core Authorize attribute applies to every public method of the class, so both
    /// listing and inserting need an authenticated caller.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize]
    public class SectionProbabilityStatisticsAdminAppService : SportAnalyseAppService, ISectionProbabilityStatisticsAdminAppService
    {
        private readonly ISectionProbabilityStatisticsRepository _sectionProbabilityStatisticsRepository;
        private readonly ISectionsRepository _sectionsRepository;
        /// <summary>
        /// The manager builds statistics entities and the repository only persists them, so
        /// creation goes through both, in that order.
        /// </summary>
        private readonly SectionProbabilityStatisticsManager _sectionProbabilityStatisticsManager;

        public SectionProbabilityStatisticsAdminAppService(ISectionProbabilityStatisticsRepository sectionProbabilityStatisticsRepository
            , ISectionsRepository sectionsRepository
            , SectionProbabilityStatisticsManager sectionProbabilityStatisticsManager)
        {
            _sectionProbabilityStatisticsRepository = sectionProbabilityStatisticsRepository;
            _sectionsRepository = sectionsRepository;
            _sectionProbabilityStatisticsManager = sectionProbabilityStatisticsManager;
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
            // Only the section side is filtered by status and type; statistics rows have no status
            // filter. Any statistics row whose section is inactive, or of another type, drops out
            // of the join.
            var query = from s in sections
                        .Where(w => w.Status == EntityStatus.Yes && new[] { BallGameType.SoccerConfrontHistory, BallGameType.SoccerGScore }.Contains(w.SectionType))
                        join o in sectionProbabilityStatistics on s.Id equals o.SectionId
                        select new { sectionProbabilityStatistics = o, Sections = s };

            var pagedRequest = new PagedAndSortedResultRequestDto() { MaxResultCount = input.MaxResultCount, SkipCount = input.SkipCount, Sorting = sorting };

            // Counted on the joined query before paging, so TotalCount is the number of matching
            // statistics rows across all pages.
            var totalCount = query.Count();

            // SortType defaults to descending when the input leaves it null; any value other than
            // Asc or Desc falls to the date-ordered default branch below.
            int sortType = (int)SortType.Desc;
            if (input.SortType != null)
            {
                sortType = (int)input.SortType;
            }

            List<SectionProbabilityStatisticsPageResponseDto> result;
            // With no matching rows, the result carries Items as null, not an empty list. A skip
            // past the end with a nonzero total instead yields an empty list from ToList.
            if (totalCount == 0)
            {
                return new PagedResultDto<SectionProbabilityStatisticsPageResponseDto>() { TotalCount = 0, Items = null };
            }
            // The play type picks the sort key: WLDWINORLOSER1 sorts by PlayType1Probability,
            // DXWINORLOSER2 by PlayType2Probability, and every other value by
            // WinOrLoseScoreProbability.
            var playType = (PlayType)input.PlayType;
            switch (sortType)
            {
                // Ascending puts the lowest probability first. Under WLDWINORLOSER1, rows with
                // PlayType1Probability 0.7, 0.4 and 0.55 come back as 0.4, 0.55, 0.7, and
                // Skip/Take then cut the page from that order.
                case (int)SortType.Asc:
                    result = query.OrderBy(o => playType == PlayType.WLDWINORLOSER1 ? o.sectionProbabilityStatistics.PlayType1Probability
                    : playType == PlayType.DXWINORLOSER2 ? o.sectionProbabilityStatistics.PlayType2Probability
                    : o.sectionProbabilityStatistics.WinOrLoseScoreProbability).Skip(pagedRequest.SkipCount).Take(pagedRequest.MaxResultCount).Select(x => new SectionProbabilityStatisticsPageResponseDto
                    {
                        Id=x.sectionProbabilityStatistics.Id,
                        SectionId=x.sectionProbabilityStatistics.SectionId,
                        EventName = x.Sections.EventName,
                        SectionScore = x.Sections.SectionScore,
                        PlayType1RightCount = x.sectionProbabilityStatistics.PlayType1RightCount,
                        PlayType1Count = x.sectionProbabilityStatistics.PlayType1Count,
                        PlayType1Probability = x.sectionProbabilityStatistics.PlayType1Probability,
                        PlayType2RightCount = x.sectionProbabilityStatistics.PlayType2RightCount,
                        PlayType2Count = x.sectionProbabilityStatistics.PlayType2Count,
                        PlayType2Probability = x.sectionProbabilityStatistics.PlayType2Probability,
                        PlayType3RightCount = x.sectionProbabilityStatistics.PlayType3RightCount,
                        PlayType3Count = x.sectionProbabilityStatistics.PlayType3Count,
                        PlayType3Probability = x.sectionProbabilityStatistics.WinOrLoseScoreProbability,
                    }).ToList();
                    break;
                // Descending is also the path taken when SortType is null, so the highest
                // probability for the chosen play type comes first.
                case (int)SortType.Desc:
                    result = query.OrderByDescending(o => playType == PlayType.WLDWINORLOSER1 ? o.sectionProbabilityStatistics.PlayType1Probability
                    : playType == PlayType.DXWINORLOSER2 ? o.sectionProbabilityStatistics.PlayType2Probability
                    : o.sectionProbabilityStatistics.WinOrLoseScoreProbability).Skip(pagedRequest.SkipCount).Take(pagedRequest.MaxResultCount).Select(x => new SectionProbabilityStatisticsPageResponseDto
                    {
                        Id = x.sectionProbabilityStatistics.Id,
                        SectionId = x.sectionProbabilityStatistics.SectionId,
                        EventName = x.Sections.EventName,
                        SectionScore = x.Sections.SectionScore,
                        PlayType1RightCount = x.sectionProbabilityStatistics.PlayType1RightCount,
                        PlayType1Count = x.sectionProbabilityStatistics.PlayType1Count,
                        PlayType1Probability = x.sectionProbabilityStatistics.PlayType1Probability,
                        PlayType2RightCount = x.sectionProbabilityStatistics.PlayType2RightCount,
                        PlayType2Count = x.sectionProbabilityStatistics.PlayType2Count,
                        PlayType2Probability = x.sectionProbabilityStatistics.PlayType2Probability,
                        PlayType3RightCount = x.sectionProbabilityStatistics.PlayType3RightCount,
                        PlayType3Count = x.sectionProbabilityStatistics.PlayType3Count,
                        PlayType3Probability = x.sectionProbabilityStatistics.WinOrLoseScoreProbability,
                    }).ToList();
                    break;
                // Ignores the play type and orders by SectionDatetime, newest match first.
                default:
                    result = query.OrderByDescending(o => o.Sections.SectionDatetime).Skip(pagedRequest.SkipCount).Take(pagedRequest.MaxResultCount).Select(x => new SectionProbabilityStatisticsPageResponseDto
                    {
                        Id = x.sectionProbabilityStatistics.Id,
                        SectionId = x.sectionProbabilityStatistics.SectionId,
                        EventName = x.Sections.EventName,
                        SectionScore = x.Sections.SectionScore,
                        PlayType1RightCount = x.sectionProbabilityStatistics.PlayType1RightCount,
                        PlayType1Count = x.sectionProbabilityStatistics.PlayType1Count,
                        PlayType1Probability = x.sectionProbabilityStatistics.PlayType1Probability,
                        PlayType2RightCount = x.sectionProbabilityStatistics.PlayType2RightCount,
                        PlayType2Count = x.sectionProbabilityStatistics.PlayType2Count,
                        PlayType2Probability = x.sectionProbabilityStatistics.PlayType2Probability,
                        PlayType3RightCount = x.sectionProbabilityStatistics.PlayType3RightCount,
                        PlayType3Count = x.sectionProbabilityStatistics.PlayType3Count,
                        PlayType3Probability = x.sectionProbabilityStatistics.WinOrLoseScoreProbability,
                    }).ToList();
                    break;
            }

            return new PagedResultDto<SectionProbabilityStatisticsPageResponseDto>
            {
                TotalCount = totalCount,
                Items = result
            };
        }

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual async Task<SectionProbabilityStatisticsCreateRequestDto> InsertAsync(SectionProbabilityStatisticsCreateRequestDto input)
        {
            // The manager receives the section id, TotalCount, and the right and total counts for
            // each of the three play types. It returns an entity that is stored only by the next
            // line.
            var model = await _sectionProbabilityStatisticsManager.CreateAsync(input.SectionId, input.TotalCount, input.PlayType1RightCount, input.PlayType1Count, input.PlayType2RightCount, input.PlayType2Count, input.PlayType3RightCount, input.PlayType3Count);
            // The entity returned by InsertAsync is the one mapped back, so the response reflects
            // what the repository handed back after the insert.
            model = await _sectionProbabilityStatisticsRepository.InsertAsync(model);
            return ObjectMapper.Map<SectionProbabilityStatistics,SectionProbabilityStatisticsCreateRequestDto>(model);
        }

        /// <summary>
        /// 批量新增
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual async Task InsertManyAsync(List<SectionProbabilityStatisticsCreateRequestDto> input)
        {
            // Entities for every request are built first and then stored with a single
            // InsertManyAsync call. If the manager throws for any item, this method inserts
            // nothing. An empty input list reaches InsertManyAsync as an empty list.
            var list = new List<SectionProbabilityStatistics>();
            foreach (var item in input)
            {
                // Manager calls run one after another in input order, each awaited before the
                // next.
                var model = await _sectionProbabilityStatisticsManager.CreateAsync(item.SectionId, item.TotalCount, item.PlayType1RightCount, item.PlayType1Count, item.PlayType2RightCount, item.PlayType2Count, item.PlayType3RightCount, item.PlayType3Count);
                list.Add(model);
            }
            await _sectionProbabilityStatisticsRepository.InsertManyAsync(list);
        }
    }
}
