/*
 * Serves a public, paged list of section configurations for soccer matches. GetPageAsync
 * inner-joins active sections of the two soccer section types with their active configurations,
 * counts the joined rows, and then loads one page ordered by match time, newest first. Each row
 * becomes a page DTO that combines match fields, the configuration's play type and odds, and
 * display names looked up from the line-type and ball-game-type enums.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.SportAnalyse.Sport.Public.Dtos;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// 球赛分段配置-公共服务应用服务
    /// </summary>
    public class SectionConfigsPublicAppService : SportAnalyseAppService, ISectionConfigsPublicAppService
    {
        /// <summary>
        /// Both repositories are read only through GetQueryableAsync, so filtering, joining and
        /// paging are built up as one query.
        /// </summary>
        private readonly ISectionConfigsRepository _sectionConfigsRepository;
        private readonly ISectionsRepository _sectionsRepository;

        public SectionConfigsPublicAppService(ISectionConfigsRepository sectionConfigsRepository
            , ISectionsRepository sectionsRepository)
        {
            this._sectionConfigsRepository = sectionConfigsRepository;
            this._sectionsRepository = sectionsRepository;
        }

        /// <summary>
        /// 获取分段配置分页数据
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual async Task<PagedResultDto<SectionConfigsPageDto>> GetPageAsync(SectionConfigsPageRequestDto input)
        {
            var sorting = "CreationTime DESC";

            var sectionConfigs = await this._sectionConfigsRepository.GetQueryableAsync();
            var sections = await this._sectionsRepository.GetQueryableAsync();
            // A section appears once for each active configuration that references it; sections
            // with no active configuration, or of any other section type, drop out of the inner
            // join.
            var query = from s in sections
                        .Where(w => w.Status == EntityStatus.Yes && new[] { BallGameType.SoccerConfrontHistory, BallGameType.SoccerGScore }.Contains(w.SectionType))
                        join o in sectionConfigs.Where(w => w.Status == EntityStatus.Yes) on s.Id equals o.SectionId
                        select new { SectionConfigs = o, Sections = s };

            var pagedRequest = new PagedAndSortedResultRequestDto() { MaxResultCount = input.MaxResultCount, SkipCount = input.SkipCount, Sorting = sorting };

            // The total is taken from the full joined query before Skip and Take, so it counts
            // configurations, not distinct sections.
            var totalCount = query.Count();

            int sortType = (int)SortType.Desc;
            if (input.SortType != null)
            {
                sortType = (int)input.SortType;
            }

            // Pages follow SectionDatetime descending; with SkipCount 20 and MaxResultCount 10,
            // the page holds joined rows 21 to 30 of that order.
            var filteredItems = await AsyncExecuter.ToListAsync(query
                .OrderByDescending(o => o.Sections.SectionDatetime).Skip(pagedRequest.SkipCount).Take(pagedRequest.MaxResultCount));
            
            // An empty page returns an empty item list with the full total, so a skip count past
            // the last row still tells how many rows there are.
            if (filteredItems == null || filteredItems.Count <= 0)
            {
                return new PagedResultDto<SectionConfigsPageDto>() { TotalCount = totalCount, Items = new List<SectionConfigsPageDto>() };
            }

            List<SectionConfigsPageDto> result = new List<SectionConfigsPageDto>();
            // The enum item lists are built once per call and searched for each row by Value, so
            // LineType and BallType carry the matching enum item's Name rather than the stored
            // number.
            var lineTypes = EnumExtentions.BuildListItem<EnumLineType>(false);
            var ballGameTypes = EnumExtentions.BuildListItem<BallGameType>(false);
            foreach (var item in filteredItems)
            {
                // A configuration holds one ProbabilitiesLower/ProbabilitiesUpper pair; the same
                // pair is copied into all four play-type range fields, and the configuration's
                // Type is returned as PlayType.
                result.Add(new SectionConfigsPageDto
                {
                    Id = item.SectionConfigs.Id,
                    SectionId = item.Sections.Id,
                    EventName = item.Sections.EventName,
                    TeamAName = item.Sections.TeamAName,
                    TeamBName = item.Sections.TeamBName,
                    SectionDatetime = item.Sections.SectionDatetime,
                    HostLetBall = item.Sections.HostLetBall,
                    LetBallCount = item.Sections.LetBallCount,
                    SectionScore = item.Sections.SectionScore,
                    HostLetBallWinOrLose = item.Sections.HostLetBallWinOrLose,
                    HalfHostLetBall = item.Sections.HalfHostLetBall,
                    HalfLetBallCount = item.Sections.HalfLetBallCount,
                    HalfHostLetBallWinOrLose = item.Sections.HalfHostLetBallWinOrLose,
                    OddsMin = item.Sections.OddsMin,
                    PlayType = item.SectionConfigs.Type,
                    Odds = item.SectionConfigs.Odds,
                    PlayType3Bifen = item.SectionConfigs.Bifen,
                    PlayType1ProbabilitiesLower = item.SectionConfigs.ProbabilitiesLower,
                    PlayType1ProbabilitiesUpper = item.SectionConfigs.ProbabilitiesUpper,
                    PlayType2ProbabilitiesLower = item.SectionConfigs.ProbabilitiesLower,
                    PlayType2ProbabilitiesUpper = item.SectionConfigs.ProbabilitiesUpper,
                    PlayType3TrueProbabilitiesLower = item.SectionConfigs.ProbabilitiesLower,
                    PlayType3TrueProbabilitiesUpper = item.SectionConfigs.ProbabilitiesUpper,
                    PlayType3NullProbabilitiesLower = item.SectionConfigs.ProbabilitiesLower,
                    PlayType3NullProbabilitiesUpper = item.SectionConfigs.ProbabilitiesUpper,
                    LineType = lineTypes.FirstOrDefault(w => w.Value == item.Sections.LineType).Name,
                    BallType = ballGameTypes.FirstOrDefault(w => w.Value == item.Sections.SectionType).Name
                });
            }

            // Items keeps the order in which the page was read, since the loop appends rows in
            // that order.
            return new PagedResultDto<SectionConfigsPageDto>
            {
                TotalCount = totalCount,
                Items = result
            };
        }
    }
}
