/*
 * Builds one page of a match list: matches are joined to their visiting team, home team and
 * section, counted, sorted by id descending and paged. Each row on the page then takes its Result
 * from a summary record of type CaiJingData, if one exists. The total and the page come from two
 * separate queries over the same joined query, and summary records are loaded in one batch, only
 * for the match ids on the page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.SportAnalyse.Enum;
using QuaviNia.XTime.SportAnalyse.Helper;
using QuaviNia.XTime.SportAnalyse.Sport.App.Dtos;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// Application service that reads through the four repositories passed to its constructor and
    /// returns paged results.
    /// </summary>
    public class MatchSummaryDataMultyAppService : SportAnalyseAppService, IMatchSummaryDataMultyAppService
    {
        private readonly IMatchSummaryDataMultyRepository _matchSummaryDataMultyRepository;
        private readonly IMatchesRepository _matchesRepository;
        private readonly ITeamsRepository _teamsRepository;
        private readonly ISectionsRepository _sectionsRepository;

        private readonly MatchHelper _matchHelper = new MatchHelper();

        public MatchSummaryDataMultyAppService(IMatchesRepository matchesRepository, ITeamsRepository teamsRepository,
            ISectionsRepository sectionsRepository,
            IMatchSummaryDataMultyRepository matchSummaryDataMultyRepository)
        {
            _matchSummaryDataMultyRepository = matchSummaryDataMultyRepository;
            _matchesRepository = matchesRepository;
            _teamsRepository = teamsRepository;
            _sectionsRepository = sectionsRepository;
        }


        /// <summary>
        /// PageIndex is treated as 1-based, so PageIndex 3 with PageSize 20 gives SkipCount 40 and
        /// returns rows 41 to 60.
        /// </summary>
        public virtual async Task<PagedResultDto<MatchSummaryDataMultyPageResponseDto>> GetPageAsync(MatchSummaryDataMultyPageRequestDto input)
        {

            //先分页出前端要显示的赛事信息
            var paginData = new PagedAndSortedResultRequestDto
            {
                MaxResultCount = input.PageSize,
                SkipCount = ((input.PageIndex - 1) * input.PageSize),
                Sorting = "id desc",
            };
            // These are deferred queryables, and no database call runs until AsyncExecuter
            // executes them below.
            var matches = await _matchesRepository.GetQueryableAsync();
            var teams = await _teamsRepository.GetQueryableAsync();
            var sections = await _sectionsRepository.GetQueryableAsync();

            //从赛事开始
            var query = (from x in matches
                         join awayTeam in teams on x.VisitingTeamId equals awayTeam.Id
                         join homeTeam in teams on x.HomeTeamId equals homeTeam.Id
                         join section in sections on x.SectionId equals section.Id
                         select new MatchSummaryDataMultyPageResponseDto()
                         {
                             // Because all three joins are inner joins, a match with no matching
                             // visiting team, home team or section row is left out of both the
                             // count and the page.
                             Id = x.Id,
                             LeagueName = x.LeagueName,
                             CurrentSectionId = section.Id,
                             CurrentSectionName = section.Title,
                             CurrentSectionStatus = section.Status,
                             Weather = x.Weather,
                             WeatherStatus = x.WeatherStatus,

                             HomeTeamId = homeTeam.Id,
                             AwayTeamId = awayTeam.Id,
                             HomeTeamGoalCount = x.HomeTeamScore,
                             AwayTeamGoalCount = x.VisitingTeamScore,
                             MatchDate = x.MatchDay,
                             MatchStatus = x.Status,
                             IfExistsRemark = !x.Remark.IsNullOrEmpty(),
                         }
                        );
            // The count covers the whole joined query before paging, so it is the total for every
            // page.
            var count = await AsyncExecuter.LongCountAsync(query);
            // Ordering by Id before Skip and Take is what keeps pages stable and puts the highest
            // ids first.
            var list = await AsyncExecuter.ToListAsync(query.OrderByDescending(x => x.Id).Skip(paginData.SkipCount).Take(paginData.MaxResultCount));
            var matchIds = list.Select(x => x.Id).ToList();
            // An empty page returns a result with no items and the full total, and skips the
            // summary query.
            if (!matchIds.Any())
                return new PagedResultDto<MatchSummaryDataMultyPageResponseDto>(count, list);
            //再查row数据
            var multyDatas = await AsyncExecuter.ToListAsync((await _matchSummaryDataMultyRepository.GetQueryableAsync())
                .Where(x => matchIds.Contains(x.MatchId)));

            // The matching is done in memory against the loaded summary records, so each row scans
            // that list once.
            list.ForEach(x =>
            {
                // Only records of type CaiJingData count. If none match, Result keeps whatever the
                // projection left it. If several match, the first one in the returned list is
                // used.
                var multyData = multyDatas.FirstOrDefault(r => r.MatchId == x.Id && r.Type == PlayType.CaiJingData);
                {
                    if (multyData != null)
                    {
                        x.Result = multyData.Result;
                    }
                }
            });

            return new PagedResultDto<MatchSummaryDataMultyPageResponseDto>(count, list);

        }


    }
}
