/*
 * Serves a page of matches together with their team and section names. GetPageAsync inner-joins
 * each match to its home team, its visiting team and its section. It counts the joined rows. It
 * then sorts by MatchDay, newest first, takes one page and projects five fields. The count and the
 * page run as two separate queries over the same joined query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.SportAnalyse.Sport.Public.Dtos;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// 公开：比赛
    /// </summary>
    public class MatchesPublicAppService : SportAnalyseAppService, IMatchesPublicAppService
    {
        private readonly IMatchesRepository _matchesRepository;
        private readonly ITeamsRepository _teamsRepository;
        private readonly ISectionsRepository _sectionsRepository;

        public MatchesPublicAppService(IMatchesRepository matchesRepository, ITeamsRepository teamsRepository, ISectionsRepository sectionsRepository)
        {
            _matchesRepository = matchesRepository;
            _teamsRepository = teamsRepository;
            _sectionsRepository = sectionsRepository;
        }

        public virtual async Task<PagedResultDto<MatchesPageResponseDto>> GetPageAsync(MatchesPageRequestDto input)
        {
            // PageBy reads SkipCount and MaxResultCount from this object: for example, SkipCount
            // 20 with MaxResultCount 10 returns rows 21 to 30 of the ordered set. The ordering
            // comes from the OrderByDescending below.
            var inputInfo = new PagedAndSortedResultRequestDto
            {
                SkipCount = input.SkipCount,
                MaxResultCount = input.MaxResultCount,
                Sorting = input.Sorting
            };

            IQueryable<Matches> matchQueryable = await _matchesRepository.GetQueryableAsync().ConfigureAwait(false);
            IQueryable<Teams> teamQueryable = await _teamsRepository.GetQueryableAsync().ConfigureAwait(false);
            IQueryable<Sections> sectionQueryable = await _sectionsRepository.GetQueryableAsync().ConfigureAwait(false);

            // A match with no matching home team, visiting team or section row is dropped by these
            // inner joins, so it appears in neither the count nor the page. The teams query is
            // joined twice, once for each side.
            var queryable = (from match in matchQueryable
                             join homeTeam in teamQueryable on match.HomeTeamId equals homeTeam.Id
                             join awayTeam in teamQueryable on match.VisitingTeamId equals awayTeam.Id
                             join section in sectionQueryable on match.SectionId equals section.Id
                             select new { match, homeTeam, awayTeam, section });

            // The count is taken before paging, so totalCount is the size of the whole joined set
            // and not of the returned page.
            long totalCount = await AsyncExecuter.CountAsync(queryable).ConfigureAwait(false);

            // Ordering comes before PageBy so that skipping counts rows by date. The Select inside
            // the query makes the query read only the five projected values.
            List<MatchesPageResponseDto> dtos = await AsyncExecuter.ToListAsync(queryable
                .OrderByDescending(r => r.match.MatchDay)
                .PageBy(inputInfo)
                .Select(r => new MatchesPageResponseDto
                {
                    Id = r.match.Id,
                    MatchDay = r.match.MatchDay,
                    HomeTeam = r.homeTeam.Name,
                    AwayTeam = r.awayTeam.Name,
                    Section = r.section.Title
                })).ConfigureAwait(false);

            return new PagedResultDto<MatchesPageResponseDto>(
                totalCount,
                dtos
            );
        }
    }
}
