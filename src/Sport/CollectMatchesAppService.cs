/*
 * Lets a signed-in user follow and unfollow matches, and lists matches one page at a time.
 * InsertAsync has the domain manager build a follow record for the current user and a match, then
 * saves it. DeleteAsync finds that user's record for a match and removes it. GetPageAsync joins
 * matches with their teams and sections, narrows them by three day ranges and by list type, and
 * pages the result. It then marks each match on the page as followed or not and attaches its
 * section config types. Every method turns any exception into a UserFriendlyException that carries
 * only the original message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Volo.Abp;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.Module.Application.Contracts;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.SportAnalyse.Enum;
using QuaviNia.XTime.SportAnalyse.Helper;
using QuaviNia.XTime.SportAnalyse.Sport.App.Dtos;
using QuaviNia.XTime.SportAnalyse.Sport.Manager;

namespace QuaviNia.XTime.SportAnalyse.Sport;

/// <summary>
/// 应用层：关注赛事
/// </summary>
[Authorize]
public class CollectMatchesAppService : SportAnalyseAppService, ICollectMatchesAppService
{
    /// <summary>
    /// 关注赛事仓储
    /// </summary>
    private readonly ICollectMatchesRepository _collectMatchesRepository;

    /// <summary>
    /// Builds follow records but does not save them; InsertAsync stores what it returns.
    /// </summary>
    private readonly CollectMatchesManager _collectMatchesManager;

    /// <summary>
    /// 赛事仓储
    /// </summary>
    private readonly IMatchesRepository _matchesRepository;

    /// <summary>
    /// 队伍仓储
    /// </summary>
    private readonly ITeamsRepository _teamsRepository;

    /// <summary>
    /// 赛事场次仓储
    /// </summary>
    private readonly ISectionsRepository _sectionsRepository;

    /// <summary>
    /// 场次配置
    /// </summary>
    private readonly ISectionConfigsRepository _sectionConfigsRepository;

    /// <summary>
    /// 赛事助手
    /// </summary>
    private readonly MatchHelper _matchHelper = new();

    public CollectMatchesAppService(
        ICollectMatchesRepository collectMatchesRepository,
        CollectMatchesManager collectMatchesManager,
        IMatchesRepository matchRepository,
        ITeamsRepository teamsRepository,
        ISectionsRepository sectionsRepository,
        ISectionConfigsRepository sectionConfigsRepository)
    {
        //domain repository
        _collectMatchesRepository = collectMatchesRepository;
        //domain manager
        _collectMatchesManager = collectMatchesManager;
        //other
        _matchesRepository = matchRepository;
        _teamsRepository = teamsRepository;
        _sectionsRepository = sectionsRepository;
        _sectionConfigsRepository = sectionConfigsRepository;
    }


    #region method

    /// <summary>
    /// 添加关注赛事
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public virtual async Task<CollectMatchesCreateResponseDto> InsertAsync(CollectMatchesCreateRequestDto input)
    {
        // Result stays false unless the insert completes, and on failure the method throws rather
        // than returning false.
        var response = new CollectMatchesCreateResponseDto();

        try
        {
            //模型业务数据
            var collectMatch = await _collectMatchesManager.CreateAsync(CurrentUser.Id!.Value, input.MatchId)
                .ConfigureAwait(false);

            // The record is saved only after the manager returns, so any check the manager
            // performs can stop the insert by throwing.
            await _collectMatchesRepository.InsertAsync(collectMatch).ConfigureAwait(false);

            response.Result = true;
            return response;
        }
        catch (Exception ex)
        {
            // Wraps every failure, including a missing current user id, so the caller sees only
            // the message text and loses the original exception type.
            throw new UserFriendlyException(ex.Message);
        }
    }

    /// <summary>
    /// 删除关注赛事
    /// </summary>
    /// <param name="matchId"></param>
    /// <returns></returns>
    public virtual async Task<CollectMatchesCreateResponseDto> DeleteAsync(Guid matchId)
    {
        // Uses the same response type as InsertAsync; here Result true means the record was
        // deleted.
        var response = new CollectMatchesCreateResponseDto();

        try
        {
            //模型业务数据
            var collectMatch = await _collectMatchesRepository
                .FirstOrDefaultAsync(x => x.UserId == CurrentUser.Id && x.MatchId == matchId).ConfigureAwait(false);

            // The lookup filters on both the current user and the match, so a user can only remove
            // their own follow record.
            if (collectMatch is null)
            {
                // This exception is caught below and rewrapped, so the caller receives a
                // UserFriendlyException with its message.
                throw new DataNotExistsErrorException(nameof(matchId));
            }

            //删除
            await _collectMatchesRepository.DeleteAsync(collectMatch).ConfigureAwait(false);

            response.Result = true;
            return response;
        }
        catch (Exception ex)
        {
            throw new UserFriendlyException(ex.Message);
        }
    }

    /// <summary>
    /// 赛事前端分页
    /// </summary>
    /// <returns></returns>
    public virtual async Task<PagedResultDto<MatchesPageResponseDto>> GetPageAsync(
        CollectMachesPageRequestDto input)
    {
        // Page numbers start at 1: with MaxResultCount 20 and CurPage 3, SkipCount is 20 × 2 = 40,
        // and a CurPage of 0 or less skips nothing.
        try
        {
            (decimal matchDayStart, decimal matchDayEnd) =
                _matchHelper.GetIssueTennatDayRange(input.IssueTennatId, input.IssueTennatDay);
            (decimal matchDayStart2, decimal matchDayEnd2) =
                _matchHelper.GetIssueTennatDayRange(input.IssueTennatId2, input.IssueTennatDay2);
            (decimal matchDayStart3, decimal matchDayEnd3) =
                _matchHelper.GetIssueTennatDayRange(input.IssueTennatId3, input.IssueTennatDay3);

            //构建查询条件
            var request = new PagedAndSortedResultRequestDto
            {
                MaxResultCount = input.MaxResultCount,
                SkipCount = input.MaxResultCount * (input.CurPage > 0 ? input.CurPage - 1 : 0),
                Sorting = input.Sorting
            };

            // These calls only build queryables; no rows are read until LongCount and ToList run.
            var matchQueryable = await _matchesRepository.GetQueryableAsync().ConfigureAwait(false);
            var teamQueryable = await _teamsRepository.GetQueryableAsync().ConfigureAwait(false);
            var sectionQueryable = await _sectionsRepository.GetQueryableAsync().ConfigureAwait(false);
            var collectMatchQueryable = await _collectMatchesRepository.GetQueryableAsync().ConfigureAwait(false);

            // Inner joins drop any match whose home team, visiting team or section row is missing.
            // A match must lie inside all three day ranges at once, so the window is their
            // overlap: ranges 1–10, 5–20 and 3–8 leave 5–8. Team names in the result come from the
            // match row, not from the team rows.
            var query = from match in matchQueryable
                join homeTeam in teamQueryable on match.HomeTeamId equals homeTeam.Id
                join visitTeam in teamQueryable on match.VisitingTeamId equals visitTeam.Id
                join section in sectionQueryable on match.SectionId equals section.Id
                where match.MatchDay >= matchDayStart && match.MatchDay <= matchDayEnd &&
                      match.MatchDay >= matchDayStart2 && match.MatchDay <= matchDayEnd2 &&
                      match.MatchDay >= matchDayStart3 && match.MatchDay <= matchDayEnd3
                select new { match, homeTeam, visitTeam, section };

            switch (input.Type)
            {
                // The subquery keeps only matches the current user has a follow record for, with
                // no time or state filter beyond the day ranges.
                case MatchListType.Collect: //关注的赛事
                    query = query.Where(x =>
                        collectMatchQueryable.Any(s => s.UserId == CurrentUser.Id && s.MatchId == x.match.Id));
                    break;

                // Keeps matches that have finished or have state -1; the default branch tests the
                // opposite condition.
                case MatchListType.History: //历史赛事
                    query = query.Where(x => x.match.FinalTime <= DateTime.Now || x.match.MatchState == -1);
                    break;

                // Any Type other than Collect or History, including an unset value, lands here and
                // keeps matches still to finish that are not in state -1.
                default: //最近赛事 当天
                    query = query.Where(x => x.match.FinalTime > DateTime.Now && x.match.MatchState != -1);
                    break;
            }

            // 获取总数
            long totalCount = query.LongCount();

            // 获取分页数据
            List<MatchesPageResponseDto> matches = request.ApplyPaging(query).Select(x =>
                new MatchesPageResponseDto
                {
                    Id = x.match.Id,
                    LeagueId = x.match.LeagueId,
                    LeagueName = x.match.LeagueName,
                    LeagueUrl = "",
                    MatchInfo = x.match.MatchInfo,
                    MatchDay = x.match.MatchDay,
                    MatchState = x.match.MatchState,
                    MatchResult = x.match.MatchResult,
                    MatchTime = x.match.MatchTime,
                    SaleEnd = x.match.SaleEnd,
                    HomeTeam = new TeamDto
                    {
                        Id = x.homeTeam.Id,
                        Name = x.match.HomeTeam
                    },
                    VisitTeam = new TeamDto
                    {
                        Id = x.visitTeam.Id,
                        Name = x.match.VisitTeam
                    },
                    Section = new SectionDto
                    {
                        Id = x.section.Id,
                        Name = x.section.Title
                    }
                }).ToList();

            //场次配置
            var matchIds = matches.Select(x => x.Id).ToList();
            // Follow status is fetched in one query for only the ids on this page rather than once
            // per match; an empty page sends an empty id list.
            var collectMatches = await AsyncExecuter.ToListAsync(
                (await _collectMatchesRepository.GetQueryableAsync().ConfigureAwait(false)).Where(s =>
                    s.UserId == CurrentUser.Id && matchIds.Contains(s.MatchId))).ConfigureAwait(false);

            // Section ids may repeat when several matches share a section; Contains still returns
            // each config row once.
            var sectionIds = matches.Select(x => x.Section.Id).ToList();
            var sectionConfigs = (await _sectionConfigsRepository.GetQueryableAsync().ConfigureAwait(false))
                .Where(x => sectionIds.Contains(x.SectionId)).ToList();
            // Runs in memory over the page already loaded, so it adds no further database calls.
            matches.ForEach(x =>
            {
                bool isCollected = collectMatches.Any(s => s.MatchId == x.Id);
                x.IsCollected = isCollected;

                //场次配置
                var sconfigs = sectionConfigs.Where(s => s.SectionId == x.Section.Id).Select(s => (int)s.Type)
                    .ToList();
                // Each config type is converted to its int value; a section with no configs yields
                // an empty list.
                x.SectionConfigs = sconfigs;
                // True when the match's section has at least one config row.
                x.IsHaveConfig = sconfigs.Any();
            });

            // 构建并返回结果
            return new PagedResultDto<MatchesPageResponseDto>(
                totalCount,
                matches
            );
        }
        catch (Exception ex)
        {
            // Failures in the count, the paging and the follow and config lookups all reach this
            // same wrapper.
            throw new UserFriendlyException(ex.Message);
        }
    }

    #endregion
}
