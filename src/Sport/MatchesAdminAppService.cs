/*
 * Admin read side for matches: a filtered, paged list and a single-match detail view, plus the
 * shared fields and constructor used by the update methods of the same partial class. Both reads
 * inner-join each match to its home team, visiting team and section, so a match missing any of
 * those rows never appears. The page query applies optional text, date and status filters, then
 * play-type filters that stack with AND. It counts the rows and only then takes one page, newest
 * start date first. The detail read adds the match's summary rows for a fixed set of play types
 * and derives display values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaviNia.XTime.Dtos;
using QuaviNia.XTime.Site.Exceptions;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.SportAnalyse.Sport.Admin.Dtos;
using QuaviNia.XTime.SportAnalyse.Enum;
using Microsoft.Extensions.Logging;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    [Microsoft.AspNetCore.Authorization.Authorize]
    public partial class MatchesAdminAppService : SportAnalyseAppService, IMatchesAdminAppService
    {
        /// <summary>
        /// The matches repository both loads and saves entities; the teams, sections and summary
        /// repositories are only read here.
        /// </summary>
        private readonly IMatchesRepository _matchesRepository;
        private readonly ITeamsRepository _teamsRepository;
        private readonly ISectionsRepository _sectionsRepository;
        private readonly IMatchSummaryDatasRepository _matchSummaryDatasRepository;
        /// <summary>
        /// Applies field changes to a loaded match; callers still have to save the returned entity
        /// through the matches repository.
        /// </summary>
        private readonly SportAnalyse.Sport.Manager.MatchesManager _matchesManager;
        private readonly ILogger<MatchesAdminAppService> _logger;
        /// <summary>
        /// Created with the service rather than injected; it builds the detail view's statistics
        /// from the stored MoreInfo text.
        /// </summary>
        private readonly Helper.MatchHelper _matchHelper = new();

        /// <summary>
        /// Stores the injected repositories, manager and logger for the read methods here and the
        /// update methods of the same partial class.
        /// </summary>
        public MatchesAdminAppService(IMatchesRepository matchesRepository, ITeamsRepository teamsRepository, ISectionsRepository sectionsRepository, IMatchSummaryDatasRepository matchSummaryDatasRepository, SportAnalyse.Sport.Manager.MatchesManager matchesManager, ILogger<MatchesAdminAppService> logger)
        {
            _matchesRepository = matchesRepository;
            _teamsRepository = teamsRepository;
            _sectionsRepository = sectionsRepository;
            _matchSummaryDatasRepository = matchSummaryDatasRepository;
            _matchesManager = matchesManager;
            _logger = logger;
        }

        public virtual async Task<PagedResultDto<MatchesPageResponseDto>> GetPageAsync(MatchesPageRequestDto input)
        {
            // PageIndex counts from 1: page 3 with PageSize 20 skips 40 rows and takes 20. The
            // rows are ordered further down by an explicit OrderByDescending on StartDate.
            PagedAndSortedResultRequestDto pagedAndSortedResultRequestDto = new PagedAndSortedResultRequestDto()
            {
                SkipCount = (input.PageIndex - 1) * input.PageSize,
                MaxResultCount = input.PageSize,
                Sorting = "StartDate desc"
            };
            // Each call yields a deferred queryable, and nothing runs against the store until
            // Count and ToList below.
            var matches = await _matchesRepository.GetQueryableAsync();
            var teams = await _teamsRepository.GetQueryableAsync();
            var sections = await _sectionsRepository.GetQueryableAsync();
            // The visiting team is a second join on the same teams table. A match lacking either
            // team or its section is left out of both the count and the page.
            var query = from match in matches
                        join homeTeam in teams on match.HomeTeamId equals homeTeam.Id
                        join guestTeam in teams on match.VisitingTeamId equals guestTeam.Id
                        join section in sections on match.SectionId equals section.Id
                        select new { match, homeTeam, guestTeam, section };
            if (!string.IsNullOrEmpty(input.OuterCode))
            {
                // Substring match on the code's text, so an OuterCode of 12 also finds codes 112
                // and 1203.
                query = query.Where(x => x.match.Code.ToString().Contains(input.OuterCode));
            }
            //状态（1：有比分，2：无比分，3：完场）
            if (input.ImmediatelyStatus.HasValue)
            {
                // Value 3 keeps finished matches. Values 2 and 1 split unfinished matches by
                // whether a score is set, and only the home score is tested for that.
                if (input.ImmediatelyStatus == 3)
                {
                    query = query.Where(x => x.match.Status == (int)MatcheStatus.Over);
                }
                if (input.ImmediatelyStatus == 2)
                {
                    query = query.Where(x => x.match.HomeTeamScore == null && x.match.Status != (int)MatcheStatus.Over);
                }
                if (input.ImmediatelyStatus == 1)
                {
                    query = query.Where(x => x.match.HomeTeamScore != null && x.match.Status != (int)MatcheStatus.Over);
                }
            }
            // Team names and the league code below are matched as substrings, not as exact values.
            if (input.HomeTeamName.NotNullOrWhiteSpace())
            {
                query = query.Where(x => x.homeTeam.Name.Contains(input.HomeTeamName));
            }
            if (input.GuestTeamName.NotNullOrWhiteSpace())
            {
                query = query.Where(x => x.guestTeam.Name.Contains(input.GuestTeamName));
            }
            if (input.MatchDay.NotNullOrWhiteSpace())
            {
                // Keeps matches whose StartDate lies in the half-open range from the day's
                // timestamp up to 86400 past it.
                var matchDay = input.MatchDay.ToTimestamp();
                query = query.Where(x => x.match.StartDate >= matchDay && x.match.StartDate < matchDay + 86400);
            }
            if (input.LeagueCode.NotNullOrWhiteSpace())
            {
                query = query.Where(x => x.section.Code.Contains(input.LeagueCode));
            }
            // Each selected play type adds its own filters, and all of them stack with AND. With
            // no play types, only the match number and status filters in the else branch apply.
            if (input.PlayType != null && input.PlayType.ToList().Count > 0)
            {
                if (input.PlayType.Contains(1))
                {
                    // IsNullOrZero skips a match number of 0 here, while the corner and
                    // no-play-type branches test only HasValue and so do filter on code 0.
                    if (!input.MatchNumber.IsNullOrZero())
                    {
                        query = query.Where(x => x.match.Code == input.MatchNumber);
                    }
                    if (input.MatchStatus.HasValue)
                    {
                        // Requested statuses 1 and 2 select the same stored values, but requested
                        // status 3 selects stored status 4.
                        if (input.MatchStatus == 1)
                        {
                            query = query.Where(x => x.match.Status == 1);
                        }
                        if (input.MatchStatus == 2)
                        {
                            query = query.Where(x => x.match.Status == 2);
                        }
                        if (input.MatchStatus == 3)
                        {
                            query = query.Where(x => x.match.Status == 4);
                        }
                    }
                    if (input.HomeAndGuest.HasValue)
                    {
                        if (input.HomeAndGuest == 1)
                        {
                            // Home win, away win and draw. A comparison with a missing score
                            // matches nothing, and the draw case also requires a home score so
                            // that two unset scores do not count as equal.
                            query = query.Where(x => x.match.HomeTeamScore > x.match.VisitingTeamScore);
                        }
                        if (input.HomeAndGuest == 2)
                        {
                            query = query.Where(x => x.match.HomeTeamScore < x.match.VisitingTeamScore);
                        }
                        if (input.HomeAndGuest == 3)
                        {
                            query = query.Where(x => x.match.HomeTeamScore == x.match.VisitingTeamScore && x.match.HomeTeamScore != null);
                        }
                    }
                }
                // Corner filters reuse the match code and status columns, with the same mapping of
                // requested 3 to stored 4.
                if (input.PlayType.Contains(2))
                {
                    if (input.CornerMatchNumber.HasValue)
                    {
                        query = query.Where(x => x.match.Code == input.CornerMatchNumber);
                    }
                    if (input.CornerMatchStatus.HasValue)
                    {
                        if (input.CornerMatchStatus == 1)
                        {
                            query = query.Where(x => x.match.Status == 1);
                        }
                        if (input.CornerMatchStatus == 2)
                        {
                            query = query.Where(x => x.match.Status == 2);
                        }
                        if (input.CornerMatchStatus == 3)
                        {
                            query = query.Where(x => x.match.Status == 4);
                        }
                    }
                }
                if (input.PlayType.Contains(3))
                {
                    if (input.RedAndBlack.HasValue)
                    {
                        if (input.RedAndBlack == 1)
                        {
                            // Value 1 keeps matches with a red card on either side; value 2 keeps
                            // those with none on both sides.
                            query = query.Where(x => x.match.HomeTeamRedCard > 0 || x.match.VisitingTeamRedCard > 0);
                        }
                        if (input.RedAndBlack == 2)
                        {
                            query = query.Where(x => x.match.HomeTeamRedCard == 0 && x.match.VisitingTeamRedCard == 0);
                        }
                    }
                    if (input.WhoGetsFirstRed.HasValue)
                    {
                        // First-red answers are read from WinningTeam: answer 1 keeps WinningTeam
                        // 1 and answer 2 keeps WinningTeam 3.
                        if (input.WhoGetsFirstRed == 1)
                        {
                            query = query.Where(x => x.match.WinningTeam == 1);
                        }
                        if (input.WhoGetsFirstRed == 2)
                        {
                            query = query.Where(x => x.match.WinningTeam == 3);
                        }
                    }
                }
                if (input.PlayType.Contains(6))
                {
                    if (input.WhoGetsFirstPenalty.HasValue)
                    {
                        // First-penalty answers 1, 2 and 3 keep WinningTeam 1, 2 and 3. When
                        // several play types are chosen, their WinningTeam filters all apply to
                        // the same column, so differing answers leave no rows.
                        if (input.WhoGetsFirstPenalty == 1)
                        {
                            query = query.Where(x => x.match.WinningTeam == 1);
                        }
                        if (input.WhoGetsFirstPenalty == 2)
                        {
                            query = query.Where(x => x.match.WinningTeam == 2);
                        }
                        if (input.WhoGetsFirstPenalty == 3)
                        {
                            query = query.Where(x => x.match.WinningTeam == 3);
                        }
                    }
                }
                if (input.PlayType.Contains(9))
                {
                    if (input.FinalWinner.HasValue)
                    {
                        // Same home, away and draw tests as HomeAndGuest. Choosing both with
                        // different answers, for example 1 and 2, requires home both above and
                        // below away and leaves no rows.
                        if (input.FinalWinner == 1)
                        {
                            query = query.Where(x => x.match.HomeTeamScore > x.match.VisitingTeamScore);
                        }
                        if (input.FinalWinner == 2)
                        {
                            query = query.Where(x => x.match.HomeTeamScore < x.match.VisitingTeamScore);
                        }
                        if (input.FinalWinner == 3)
                        {
                            query = query.Where(x => x.match.HomeTeamScore == x.match.VisitingTeamScore && x.match.HomeTeamScore != null);
                        }
                    }
                }
            }
            else
            {
                // No play types selected: the match number and status filters apply directly, with
                // the same mapping of statuses 1, 2, 3 to 1, 2, 4.
                if (input.MatchNumber.HasValue)
                {
                    query = query.Where(x => x.match.Code == input.MatchNumber);
                }
                if (input.MatchStatus.HasValue)
                {
                    if (input.MatchStatus == 1)
                    {
                        query = query.Where(x => x.match.Status == 1);
                    }
                    if (input.MatchStatus == 2)
                    {
                        query = query.Where(x => x.match.Status == 2);
                    }
                    if (input.MatchStatus == 3)
                    {
                        query = query.Where(x => x.match.Status == 4);
                    }
                }
            }
            // Total after all filters, run as its own query before paging, so it ignores Skip and
            // Take and counts every page.
            var matchCount = query.Count();
            // Ordering, Skip and Take run in the query, and ToList then loads the page, so the
            // projection runs in memory on at most PageSize rows. MinLaunched is Duration / 60 + 1
            // capped at 45: a Duration of 600 gives 11, while 3000 gives 51 and is capped to 45.
            var matchesPageResponseDtos = query
                .OrderByDescending(x => x.match.StartDate)
                .Skip(pagedAndSortedResultRequestDto.SkipCount)
                .Take(pagedAndSortedResultRequestDto.MaxResultCount).ToList()
                .Select(x => new MatchesPageResponseDto()
                {
                    Id = x.match.Id,
                    PlatformId= x.match.PlatformId,
                    Code = x.match.Code,
                    HomeTeam = x.homeTeam.Name,
                    VisitingTeam = x.guestTeam.Name,
                    LineColor = x.section.LineColor,
                    Section = x.section.Title,
                    MinLaunched = x.match.Duration / 60 + 1 <= 45 ? x.match.Duration / 60 + 1 : 45,
                    Status = x.match.Status,
                    StartDate = x.match.StartDate,
                    HomeTeamScore = x.match.HomeTeamScore,
                    VisitingTeamScore = x.match.VisitingTeamScore,
                    Result = x.match.Result,
                    HomeTeamRedCard=x.match.HomeTeamRedCard,
                    GuestTeamRedCard=x.match.VisitingTeamRedCard                   
                }).ToList();
            // The total comes from the unpaged count and the items from the current page only.
            return new PagedResultDto<MatchesPageResponseDto>(matchCount, matchesPageResponseDtos);
        }


        /// <summary>
        /// Builds the detail view of one match from the same four-way join as the page query, then
        /// attaches its summary rows.
        /// </summary>
        public virtual async Task<MatchesResponseDto> SelectAsync(Guid id)
        {
            var matches = await _matchesRepository.GetQueryableAsync();
            var teams = await _teamsRepository.GetQueryableAsync();
            var sections = await _sectionsRepository.GetQueryableAsync();
            var query = from match in matches
                        join homeTeam in teams on match.HomeTeamId equals homeTeam.Id
                        join guestTeam in teams on match.VisitingTeamId equals guestTeam.Id
                        join section in sections on match.SectionId equals section.Id
                        select new { match, homeTeam, guestTeam, section };

            // FirstOrDefault returns null for an unknown id or for a match whose joins fail: not found.
            var response = query.Where(x => x.match.Id == id).FirstOrDefault();
            if (response == null)
            {
                throw new DataNotExistsErrorException("match");
            }
            // Loads the summary list and filters it in memory; only rows of the five listed play
            // types that belong to this match are kept.
            var datas = await _matchSummaryDatasRepository.GetListAsync();
            List<PlayType> playTypeList = new() 
            { 
                PlayType.WhoGetsMostCorners, 
                PlayType.RedAndBlack, 
                PlayType.WhoGetsFirstTrushAfter20Minutes, 
                PlayType.WhoGetsFirstTrushAfter70Minutes,
                PlayType.IsPenaltyIn
            };
            List<MatchSummaryDatas> matchSummaryDatas = datas.Where(x => playTypeList.Contains(x.Type) && x.MatchId == id).ToList();            
            // vs is filled from VenueId, and the team names appear both at top level and inside
            // Teams. IfStatistics is true once Duration / 60 exceeds 5: 360 gives 6 and is true,
            // while 300 gives 5 and is false. Every summary row gets the match's KickOff as
            // FirstKick, or 30 when none is stored.
            return new MatchesResponseDto()
            {
                MoreInfo = response.match.MoreInfo,
                PlatformId = response.match.PlatformId,
                Id = response.match.Id,
                vs = response.match.VenueId,
                StartDate = response.match.StartDate,
                HomeTeamScore = response.match.HomeTeamScore,
                VisitingTeamScore = response.match.VisitingTeamScore,
                HomeTeamHalfScore = response.match.HomeTeamHalfScore,
                VisitingTeamHalfScore = response.match.VisitingTeamHalfScore,
                HomeTeamOvertimeScore = response.match.HomeTeamOvertimeScore,
                VisitingTeamOvertimeScore = response.match.VisitingTeamOvertimeScore,
                HomeTeamRedCard = response.match.HomeTeamRedCard,
                VisitingTeamRedCard = response.match.VisitingTeamRedCard,
                HomeTeamYellowCard = response.match.HomeTeamYellowCard,
                VisitingTeamYellowCard = response.match.VisitingTeamYellowCard,
                HomeTeamRank = response.match.HomeTeamRank,
                VisitingTeamRank = response.match.VisitingTeamRank,
                IsWalking = response.match.IsWalking,
                InitialIndex = response.match.InitialIndex,
                KickOff = response.match.KickOff,
                HomeTeamCornerKick = response.match.HomeTeamCornerKick,
                GuestTeamCornerKick = response.match.GuestTeamCornerKick,
                Penalty = response.match.Penalty,
                WinningTeam = response.match.WinningTeam,
                Duration = response.match.Duration,
                SizesBalls = response.match.SizesBalls,
                Status = response.match.Status,
                Code = response.match.Code,
                HomeTeam = response.homeTeam.Name,
                VisitingTeam = response.guestTeam.Name,
                Section = response.section.Title,
                RoundId = response.match.RoundId,
                Teams = new()
                {
                    HomeTeam = response.homeTeam.Name,
                    VisitingTeam = response.guestTeam.Name
                },
                DataStatistics = _matchHelper.LoadStatisticalData(response.match.MoreInfo),
                IfStatistics = response.match.Duration / 60 > 5,
                SummaryData = matchSummaryDatas.Select(item => new MatchesResponseDtoSummaryData()
                {
                    LastHit = item.LastHit,
                    FirstKick = response.match.KickOff == null ? 30 : response.match.KickOff.Value,
                    AfterSection = item.AfterSection,
                    Type = item.Type
                }).ToList(),
            };
        }
    }
}
