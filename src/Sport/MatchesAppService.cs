/*
 * Serves authorised users paged match lists and single-match detail views, combining each match
 * with its home and visiting teams and its section through inner joins. The list path filters and
 * orders by MatchDay, which is stored as ticks since the Unix epoch, then marks which page items
 * the current user has collected and which analysis config types each section has. The two detail
 * paths build the same response. They derive open times from section configs with
 * MatchDataSummaryDealDateTimes, gather the play types allowed by the user's VIP cards, and mask
 * summary data the user may not see. They differ only in which summary repository they read and in
 * when they load the user's cards.
 */
using Microsoft.AspNetCore.Authorization;
using Org.BouncyCastle.Asn1.Ocsp;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using QuaviNia.XTime.Concurrency;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.Helper;
using QuaviNia.XTime.SportAnalyse.Enum;
using QuaviNia.XTime.SportAnalyse.Helper;
using QuaviNia.XTime.SportAnalyse.Order;
using QuaviNia.XTime.SportAnalyse.Sport.App.Dtos;
using QuaviNia.XTime.SportAnalyse.Sport.Manager;
using QuaviNia.XTime.SportAnalyse.VipCard;
using QuaviNia.XTime.SportAnalyse.VipCard.Config;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// 场次服务
    /// </summary>
    [Authorize]
    public class MatchesAppService : SportAnalyseAppService, IMatchesAppService
    {
        /// <summary>
        /// 场次仓储
        /// </summary>
        private readonly IMatchesRepository _matchesRepository;

        /// <summary>
        /// 球队仓储
        /// </summary>
        private readonly ITeamsRepository _teamsRepository;

        /// <summary>
        /// 左右权限仓储
        /// </summary>
        private readonly ISectionsRepository _sectionsRepository;

        /// <summary>
        /// 用户购买卡片的仓储
        /// </summary>
        private readonly IUserVipCardsRepository _userVipCardsRepository;

        /// <summary>
        /// 订单仓储
        /// </summary>
        private readonly IOrdersRepository _ordersRepository;

        /// <summary>
        /// 场次单数据汇总方案数据仓储
        /// </summary>
        private readonly IMatchSummaryDatasRepository _matchSummaryDatasRepository;

        /// <summary>
        /// 用户单个购买的场次的仓储
        /// </summary>
        private readonly IUserVipMatchesRepository _userVipMatchesRepository;

        /// <summary>
        /// 单笔会员的仓储
        /// </summary>
        private readonly IVipCardsRepository _vipCardsRepository;

        /// <summary>
        /// 套餐的仓储
        /// </summary>
        private readonly IVipCardGroupsRepository _vipCardGroupsRepository;

        /// <summary>
        /// 关注场次仓储
        /// </summary>
        private readonly ICollectMatchesRepository _collectMatchesRepository;

        /// <summary>
        /// 分析对应的设置
        /// </summary>
        private readonly ISectionConfigsRepository _sectionConfigsRepository;

        /// <summary>
        /// 汇总场次数据
        /// </summary>
        private readonly MatchSummaryDatasManager _matchSummaryDatasManager;

        /// <summary>
        /// 汇总场次数据
        /// </summary>
        private readonly IMatchSummaryDataMultyRepository _matchSummaryDataMultyRepository;

        /// <summary>
        /// 比赛类型的帮助类
        /// </summary>
        private readonly MatchHelper _matchHelper = new MatchHelper();


        /// <summary>
        /// Stores the injected repositories and the summary manager. Nothing is read from storage
        /// until a service method runs.
        /// </summary>
        public MatchesAppService(
           IMatchesRepository matchesRepository,
           ITeamsRepository teamsRepository,
           ISectionsRepository sectionsRepository,
           IUserVipCardsRepository userVipCardsRepository,
           IOrdersRepository ordersRepository,
           IMatchSummaryDatasRepository matchSummaryDatasRepository,
           IUserVipMatchesRepository userVipMatchesRepository,
           IVipCardsRepository vipCardsRepository,
           IVipCardGroupsRepository vipCardGroupsRepository,
           ICollectMatchesRepository collectMatchesRepository,
           ISectionConfigsRepository sectionConfigsRepository,
           MatchSummaryDatasManager matchSummaryDatasManager,
           IMatchSummaryDataMultyRepository matchSummaryDataMultyRepository
        )
        {
            _matchesRepository = matchesRepository;
            _teamsRepository = teamsRepository;
            _sectionsRepository = sectionsRepository;
            _userVipCardsRepository = userVipCardsRepository;
            _ordersRepository = ordersRepository;
            _matchSummaryDatasRepository = matchSummaryDatasRepository;
            _userVipMatchesRepository = userVipMatchesRepository;
            _vipCardsRepository = vipCardsRepository;
            _vipCardGroupsRepository = vipCardGroupsRepository;
            _collectMatchesRepository = collectMatchesRepository;
            _sectionConfigsRepository = sectionConfigsRepository;
            _matchSummaryDatasManager = matchSummaryDatasManager;
            _matchSummaryDataMultyRepository = matchSummaryDataMultyRepository;
        }


        /// <summary>
        /// 获取场次列表
        /// </summary>
        /// <param name="input">输入参数</param>
        /// <returns>返回数据</returns>
        public virtual async Task<PagedResultDto<MatchesPageResponseDto>> GetPageAsync(MatchesPageRequestDto input)
        {
            var result = new PagedResultDto<MatchesPageResponseDto>();

            //查询左右的权限（维度）
            Guid? sectionId = null;
            // A section filter applies only when both conditions hold. A null SectionId, or any
            // other DimensionType, leaves every section in the list.
            if (input.DimensionType == DimensionType.LeftRightPermission && input.SectionId.HasValue)
            {
                sectionId = input.SectionId;
            }

            //分页
            var pageInput = new PagedAndSortedResultRequestDto()
            {
                MaxResultCount = input.PageSize,
                SkipCount = (input.PageIndex - 1) * input.PageSize
            };

            #region 查询场次


            // All three joins are inner joins, so a match whose home team, visiting team or
            // section row is missing never appears in the list or in TotalCount.
            var matchesQuery = await _matchesRepository.GetQueryableAsync();
            var teamsQuery = await _teamsRepository.GetQueryableAsync();
            var sectionsQuery = await _sectionsRepository.GetQueryableAsync();
            var searchQuery = from m in matchesQuery
                              join t1 in teamsQuery on m.HomeTeamId equals t1.Id
                              join t2 in teamsQuery on m.VisitingTeamId equals t2.Id
                              join s in sectionsQuery on m.SectionId equals s.Id
                              select new { Match = m, HomeTeam = t1, VisitTeam = t2, Section = new { s.Id, Name = s.Title, s.No } };
            
            // The bounds are compared in MatchDay's unit (ticks since 1970), so a null bound adds no
            // filter.
            var startDate = input.BeginTime?.Ticks - DateTime.UnixEpoch.Ticks;
            var endDate = input.EndTime?.Ticks - DateTime.UnixEpoch.Ticks;

            // 首先构建完整的过滤条件
            searchQuery = searchQuery.Where(w => w.Match.IsDeleted == false)
                .WhereIf(input.ContainFinished == false, w => w.Match.Status != (int)MatcheStatus.Over)
                .WhereIf(startDate.HasValue, w => w.Match.MatchDay >= startDate)
                .WhereIf(endDate.HasValue, w => w.Match.MatchDay <= endDate)
                .WhereIf(sectionId.HasValue == true, w => w.Match.SectionId == sectionId);

            // 针对每种列表类型构建专门的排序逻辑
            long matchDayStart2;
            long matchDayEnd2;
            long matchDayStart3;
            long matchDayEnd3;
            // The ListType branches decide ordering, and for the day lists also a MatchDay window.
            // The user's date bounds and other filters above stay in force in every branch.
            if (input.ListType == MatchListType.All)
            {
                searchQuery = searchQuery.OrderByDescending(w => w.Match.MatchDay)
                                           .ThenBy(w => w.Section.No);
            }
            else if (input.ListType == MatchListType.LeftRightPermission)
            {
                // 全部按照时间降序
                searchQuery = searchQuery.OrderByDescending(w => w.Match.MatchDay);
            }
            else if (input.ListType == MatchListType.OneDay)
            {
                // This is the local date two days from now, as ticks since 1970. The floor to a
                // whole second leaves it unchanged, because the ticks of a date are a whole number
                // of days.
                matchDayStart2 = (long)Math.Floor((DateTime.Now.AddDays(2).Date.Ticks - DateTime.UnixEpoch.Ticks) / 10000000m) * 10000000;
                // The window end is the start plus a fixed offset in seconds, converted to ticks,
                // and both bounds are inclusive.
                matchDayEnd2 = matchDayStart2 + 86341L * 10000000;
                // This is the date of now plus 2 days and 21 hours. At 10:00 that is 07:00 three
                // days on, so the date is one day after matchDayStart2. At 02:00 it is 23:00 two
                // days on, so it is the same date as matchDayStart2.
                matchDayStart3 = (long)Math.Floor((DateTime.Now.AddDays(2).AddHours(21).Date.Ticks - DateTime.UnixEpoch.Ticks) / 10000000m) * 10000000;
                matchDayEnd3 = matchDayStart3 + 59939L * 10000000;

                // 先过滤，再在过滤后的结果上排序
                searchQuery = searchQuery.Where(w => w.Match.MatchDay >= matchDayStart2 && w.Match.MatchDay <= matchDayEnd2)
                                           .OrderBy(w => w.Match.MatchDay)
                                           .ThenBy(w => w.Section.No);
            }
            else if (input.ListType == MatchListType.TwoDay)
            {
                // The bounds match the OneDay branch. A match is kept if it falls in either
                // window, and when both starts share a date the two windows overlap.
                matchDayStart2 = (long)Math.Floor((DateTime.Now.AddDays(2).Date.Ticks - DateTime.UnixEpoch.Ticks) / 10000000m) * 10000000;
                matchDayEnd2 = matchDayStart2 + 86341L * 10000000;
                matchDayStart3 = (long)Math.Floor((DateTime.Now.AddDays(2).AddHours(21).Date.Ticks - DateTime.UnixEpoch.Ticks) / 10000000m) * 10000000;
                matchDayEnd3 = matchDayStart3 + 59939L * 10000000;

                // 先过滤，再在过滤后的结果上排序
                searchQuery = searchQuery.Where(w => (w.Match.MatchDay >= matchDayStart2 && w.Match.MatchDay <= matchDayEnd2)
                                                   || (w.Match.MatchDay >= matchDayStart3 && w.Match.MatchDay <= matchDayEnd3))
                                           .OrderBy(w => w.Match.MatchDay)
                                           .ThenBy(w => w.Section.No);
            }
            else
            {
                // Any other ListType value falls back to newest first with no extra MatchDay
                // window.
                searchQuery = searchQuery.OrderByDescending(w => w.Match.MatchDay);
            }

            // 执行查询
            result.TotalCount = searchQuery.LongCount();
            // TotalCount counts every match after filtering, before paging. PageBy then skips
            // (PageIndex - 1) * PageSize rows, so PageIndex is 1-based: page 3 with size 20 skips
            // 40 rows and takes 20.
            var items = searchQuery.PageBy(pageInput).MapList<MatchesPageResponseDto>();

            // Only the ids on the current page are looked up, so the collect query stays bounded
            // by PageSize whatever the total count.
            var matchIds = items.Select(x => x.Id).ToList();
            var collectMatchesQuery = await _collectMatchesRepository.GetQueryableAsync();
            // The filter on CurrentUser.Id means an item is marked as collected only if it is the
            // calling user's own collect record.
            var collectMatches = await AsyncExecuter.ToListAsync(collectMatchesQuery.Where(w => w.UserId == CurrentUser.Id && matchIds.Contains(w.MatchId)));

            items.ForEach(x =>
            {
                // IsCollected is true when at least one collect row exists for the item; a
                // duplicate row gives the same result.
                x.IsCollected = collectMatches.Where(s => s.MatchId == x.Id).Any();
            });

            #endregion

            #region 查询配置

            //查询分析配置
            var sectionIds = items.Select(s => s.Section.Id).Distinct().ToList();
            // Distinct section ids from the page drive one config query for the whole page, not
            // one query per item.
            var sectionConfigsQuery = await _sectionConfigsRepository.GetQueryableAsync();
            var sectionConfigs = sectionConfigsQuery.Where(s => sectionIds.Contains(s.SectionId)).ToList();
            items.ForEach(x =>
            {
                // Each item receives every config type of its section as an int, so sections
                // without configs get an empty list and IsHaveConfig becomes false.
                x.SectionConfigs = sectionConfigs.Where(s => s.SectionId == x.Section.Id).Select(s => (int)s.Type).ToList();
                x.IsHaveConfig = x.SectionConfigs.Any();
            });

            #endregion

            result.Items = items;
            return result;
        }

        /// <summary>
        /// 查看某场次
        /// </summary>
        /// <param name="id">编号</param>
        /// <returns>返回数据</returns>
        public virtual async Task<MatchesResponseDto> SelectAsync(Guid id)
        {
            #region 查询基本信息

            var matchesQuery = await _matchesRepository.GetQueryableAsync();
            var teamsQuery = await _teamsRepository.GetQueryableAsync();
            var sectionsQuery = await _sectionsRepository.GetQueryableAsync();
            // This uses the same inner joins as the list, so a match with a missing team or
            // section also ends in EntityNotFoundException below.
            var searchQuery = from m in matchesQuery
                              join t1 in teamsQuery on m.HomeTeamId equals t1.Id
                              join t2 in teamsQuery on m.VisitingTeamId equals t2.Id
                              join s in sectionsQuery on m.SectionId equals s.Id
                              select new { Match = m, HostTeam = t1, VisitingTeam = t2, Section = s };
            // The match is loaded with a single query by id. The joins produce no more than one
            // row per match id, since team and section ids are keys.
            var result = await AsyncExecuter.FirstOrDefaultAsync(searchQuery.Where(w => w.Match.Id == id));

            if (result == null)
            {
                throw new EntityNotFoundException($"not found:{id}");
            } 

            // Each odds detail field takes the first entry whose CompanyId is 0. It is null when
            // the detail list is null or has no such entry.
            var response = new MatchesResponseDto
            {
                #region 基本信息
                Id = result.Match.Id,
                SectionId = result.Match.SectionId,
                SectionName = result.Section.Title,
                SectionShortName = result.Section.ShortName,
                SectionNo = result.Section.No,
                HostTeamId = result.Match.HomeTeamId,
                HostTeamName = result.HostTeam.Name,
                HostTeamShortName = result.HostTeam.ShortName,
                HostTeamRank = result.Match.HomeTeamRank,
                VisitingTeamId = result.Match.VisitingTeamId,
                VisitingTeamName = result.VisitingTeam.Name,
                VisitingTeamShortName = result.VisitingTeam.ShortName,
                VisitingTeamRank = result.Match.VisitingTeamRank,
                MatchDay = result.Match.MatchDay,
                MatchResult = result.Match.MatchResult,
                MatchBet = result.Match.MatchBet,
                MatchType = _matchHelper.GetMatchType(result.Match.MatchResult),
                BetType = result.Match.BetType,
                OpenTime = result.Match.OpenTime,
                Status = result.Match.Status,
                HostTeamScore = result.Match.HomeTeamScore,
                VisitingTeamScore = result.Match.VisitingTeamScore,
                HostTeamHalfScore = result.Match.HomeTeamHalfScore,
                VisitingTeamHalfScore = result.Match.VisitingTeamHalfScore,
                Odds = result.Match.Odds,
                OddsDetails = result.Match?.OddsDetails?.Where(x => x.CompanyId == 0).FirstOrDefault(),
                AsianOdds = result.Match.AsianOdds,
                AsianOddsDetails = result.Match?.AsianOddsDetails?.Where(x => x.CompanyId == 0).FirstOrDefault(),
                BigSmallOdds = result.Match.BigSmallOdds,
                BigSmallOddsDetails = result.Match?.BigSmallOddsDetails?.Where(x => x.CompanyId == 0).FirstOrDefault(),
                Injury = result.Match.Injury,
                #endregion

            };
            #endregion

            #region 是否已经关注

            // The collected flag depends only on whether a row exists for this user and match.
            var collectMatch = await _collectMatchesRepository.FindAsync(w => w.UserId == CurrentUser.Id && w.MatchId == result.Match.Id);
            response.IsCollected = collectMatch != null ? true : false;

            #endregion

            #region 查询分析配置开放时间

            // The configs load once and feed three values: the int type list, IsHaveConfig, and
            // the per-type open times just below.
            var sectionConfigs = await _sectionConfigsRepository.GetListAsync(s => s.SectionId == result.Section.Id);
            response.SectionConfigs = sectionConfigs.Select(s => (int)s.Type).ToList();
            response.IsHaveConfig = response.SectionConfigs.Any();

            //处理View层数据
            response.SectionDealTimeList = sectionConfigs.Select(x => new MatchesResponseDtoSectionDealTime { Type = x.Type, DateTimes = MatchDataSummaryDealDateTimes(x.GetConfig<SectionConfigsConfig>(), new DateTime(result.Match.MatchDay + DateTime.UnixEpoch.Ticks)), Config = x.Config }).ToList();

            #endregion

            #region 查询摘要数据
            // SectionDealTimeList was built from each config, with the kick-off rebuilt as a
            // DateTime by adding UnixEpoch ticks back to MatchDay. A placeholder in Datas is then
            // added only for config types 1, 2 and 3, and its summary values are filled in further
            // down.
            if (response.SectionDealTimeList.Any())
            {
                response.SectionDealTimeList.ForEach(x =>
                {
                    //如果是三重玩法、全场比分和总进球的话
                    if (x.Type == PlayType.PlayType3 || x.Type == PlayType.PlayType2 || x.Type == PlayType.PlayType1)
                    {
                        response.Datas.Add(new MatchesResponseDtoSummaryData { Type = x.Type });
                    }
                });
            }
            #endregion

            #region 查询购买的权限

            // For this fixed section id the whole permission block is skipped. Datas keep their
            // type-only placeholders, nothing is masked or filtered by match type, and BoughtCards
            // is not set.
            if (result.Match.SectionId == Guid.Parse("11111111-1111-1111-1111-111111111131"))
            {
                //通用玩法免费
            }
            else
            {
                #region 查询付费解析
                // Per-match purchases and all unexpired cards of the user, those with EndDate at
                // or after the local now, are both loaded up front.
                var userVipMatches = await _userVipMatchesRepository.GetListAsync(x => x.UserId == CurrentUser.Id && x.MatchId == result.Match.Id);
                var userVipCards = await _userVipCardsRepository.GetListAsync(x => x.UserId == CurrentUser.Id && x.EndDate >= DateTime.Now);

                //如果已经购买过此场次，则以此场的为准
                var vipCardIds = userVipMatches.Select(x => x.CardId).ToList();
                // The per-match purchase takes precedence. Only when the user has none do the
                // cards from unexpired memberships decide which play types are unlocked.
                if (!vipCardIds.Any())
                {
                    vipCardIds = userVipCards.OrderByDescending(x => x.EndDate).Select(x => x.VipCardId).ToList();
                }

                var vipCardsQuery = await _vipCardsRepository.GetQueryableAsync();
                var vipCardGroupsQuery = await _vipCardGroupsRepository.GetQueryableAsync();
                var vipCardQuery = from vcp in vipCardsQuery
                                   join vcg in vipCardGroupsQuery on vcp.GroupId equals vcg.Id
                                   select new { Card = vcp, Group = vcg };
                // Joining each card to its group keeps only cards whose group exists. That list
                // drives both the unlocked play types and BoughtCards.
                var vipCardDatas = vipCardQuery.Where(x => vipCardIds.Contains(x.Card.Id)).ToList();
                #endregion

                #region 服务方面处理
                // The match type from MatchHelper decides which play type is hidden. RQSF matches
                // drop PlayType1 from both lists, and all other types drop PlayType4.
                if (response.MatchType == MatcheType.RQSF)
                {
                    response.SectionDealTimeList = response.SectionDealTimeList.Where(x => x.Type != PlayType.PlayType1).ToList();
                    response.Datas = response.Datas.Where(x => x.Type != PlayType.PlayType1).ToList();
                }
                else
                {

                    response.SectionDealTimeList = response.SectionDealTimeList.Where(x => x.Type != PlayType.PlayType4).ToList();
                    response.Datas = response.Datas.Where(x => x.Type != PlayType.PlayType4).ToList();
                }
                #endregion

                #region 查询可用的权游
                var playTypes = new List<PlayType>();
                vipCardDatas.Select(x => x.Card).ToList().ForEach(x =>
                {
                    // A card whose RightsConfig does not deserialize adds no play types.
                    // Overlapping cards can add the same type twice, which does not change the
                    // Contains checks below.
                    var rightsConfig = JsonHelper.Deserialize<VipCardConfig>(x.RightsConfig);
                    if (rightsConfig != null)
                    {
                        playTypes.AddRange(rightsConfig.PlayTypes);
                    }
                });
                #endregion

                #region 查询摘要数据
                var dataList = new List<MatchesResponseDtoSummaryData>();
                // Summary rows are limited to this match and its own section. Rows of any type
                // other than 1, 2 and 3 fall through the switch and are ignored.
                var summaryDatas = await _matchSummaryDatasRepository.GetListAsync(x => x.MatchId == result.Match.Id && x.SectionId == response.SectionId);
                summaryDatas.ForEach(x =>
                {
                    // Without any unlocked play type, no row has permission.
                    var hasPermission = playTypes.Any() && playTypes.Contains(x.Type);
                    switch (x.Type)
                    {
                        case PlayType.PlayType1:
                        case PlayType.PlayType2:
                        case PlayType.PlayType3:
                            var play5 = JsonHelper.Deserialize<PlayType5DataDto>(x.Data);
                            // The match is masked only while it is unfinished and the user lacks
                            // the play type. Each row of D gets its third-from-last value set to 0
                            // and its last value set to -1, while finished matches keep their full
                            // data.
                            if (!hasPermission && result.Match.Status != (int)MatcheStatus.Over)
                            {
                                //将值改为0
                                play5.D.ForEach(d => { d[d.Count - 3] = 0; d[d.Count - 1] = -1; });
                            }
                            // ConfidenceIndex becomes -1 whenever permission is missing, even for
                            // a finished match whose data was left unmasked.
                            dataList.Add(new MatchesResponseDtoSummaryData { Type = x.Type, ConfidenceIndex = hasPermission ? x.ConfidenceIndex : -1, Data = play5, Result = x.Result, CreateDate = x.CreateDate });
                            break;
                    }
                });

                if (dataList.Any())
                {
                    #region 移除未實現的類型
                    response.Datas = response.Datas.Where(x => x.Type != PlayType.PlayType5).ToList();
                    #endregion
                }

                // Placeholders are filled by matching on type, and the first summary of each type
                // wins. A placeholder with no summary keeps its default values, and a summary with
                // no placeholder, for example a type removed by the match-type filter, is dropped.
                response.Datas = response.Datas.Select(x =>
                {
                    #region 查询能查看的玩法摘要数据
                    MatchesResponseDtoSummaryData data = dataList.FirstOrDefault(s => s.Type == x.Type);
                    if (data != null)
                    {
                        x.ConfidenceIndex = data.ConfidenceIndex;
                        x.Data = data.Data;
                        x.Result = data.Result;
                        x.CreateDate = data.CreateDate;
                    }
                    #endregion

                    return x;
                }).ToList();

                #endregion

                #region 查询购买卡片的套餐编码
                // BoughtCards lists every card used for permissions, either the per-match purchase
                // or the unexpired memberships, with its group code.
                var boughtCards = new List<MatchesResponseDtoBoughtCards>();
                vipCardDatas.ForEach(x =>
                {
                    boughtCards.Add(new MatchesResponseDtoBoughtCards { Id = x.Card.Id, GroupCode = x.Group.Code });
                });
                response.BoughtCards = boughtCards;
                #endregion
            }

            #endregion

            // The free section returns after the open-time step. Every other section returns after
            // masking and filling.
            return response;
        }

        /// <summary>
        /// 查看某场次
        /// </summary>
        /// <param name="id">编号</param>
        /// <returns>返回数据</returns>
        public virtual async Task<MatchesResponseDto> SelectMultyDatasAsync(Guid id)
        {
            #region 查询基本信息

            var matchesQuery = await _matchesRepository.GetQueryableAsync();
            var teamsQuery = await _teamsRepository.GetQueryableAsync();
            var sectionsQuery = await _sectionsRepository.GetQueryableAsync();
            // The base lookup, collect flag, configs and open times follow the same steps as
            // SelectAsync.
            var searchQuery = from m in matchesQuery
                              join t1 in teamsQuery on m.HomeTeamId equals t1.Id
                              join t2 in teamsQuery on m.VisitingTeamId equals t2.Id
                              join s in sectionsQuery on m.SectionId equals s.Id
                              select new { Match = m, HostTeam = t1, VisitingTeam = t2, Section = s };
            var result = await AsyncExecuter.FirstOrDefaultAsync(searchQuery.Where(w => w.Match.Id == id));

            if (result == null)
            {
                throw new EntityNotFoundException($"not found:{id}");
            }

            var response = new MatchesResponseDto
            {
                #region 基本信息
                Id = result.Match.Id,
                SectionId = result.Match.SectionId,
                SectionName = result.Section.Title,
                SectionShortName = result.Section.ShortName,
                SectionNo = result.Section.No,
                HostTeamId = result.Match.HomeTeamId,
                HostTeamName = result.HostTeam.Name,
                HostTeamShortName = result.HostTeam.ShortName,
                HostTeamRank = result.Match.HomeTeamRank,
                VisitingTeamId = result.Match.VisitingTeamId,
                VisitingTeamName = result.VisitingTeam.Name,
                VisitingTeamShortName = result.VisitingTeam.ShortName,
                VisitingTeamRank = result.Match.VisitingTeamRank,
                MatchDay = result.Match.MatchDay,
                MatchResult = result.Match.MatchResult,
                MatchBet = result.Match.MatchBet,
                MatchType = _matchHelper.GetMatchType(result.Match.MatchResult),
                BetType = result.Match.BetType,
                OpenTime = result.Match.OpenTime,
                Status = result.Match.Status,
                HostTeamScore = result.Match.HomeTeamScore,
                VisitingTeamScore = result.Match.VisitingTeamScore,
                HostTeamHalfScore = result.Match.HomeTeamHalfScore,
                VisitingTeamHalfScore = result.Match.VisitingTeamHalfScore,
                Odds = result.Match.Odds,
                OddsDetails = result.Match?.OddsDetails?.Where(x => x.CompanyId == 0).FirstOrDefault(),
                AsianOdds = result.Match.AsianOdds,
                AsianOddsDetails = result.Match?.AsianOddsDetails?.Where(x => x.CompanyId == 0).FirstOrDefault(),
                BigSmallOdds = result.Match.BigSmallOdds,
                BigSmallOddsDetails = result.Match?.BigSmallOddsDetails?.Where(x => x.CompanyId == 0).FirstOrDefault(),
                Injury = result.Match.Injury,
                #endregion

            };
            #endregion

            #region 是否已经关注

            var collectMatch = await _collectMatchesRepository.FindAsync(w => w.UserId == CurrentUser.Id && w.MatchId == result.Match.Id);
            response.IsCollected = collectMatch != null ? true : false;

            #endregion

            #region 查询分析配置开放时间

            var sectionConfigs = await _sectionConfigsRepository.GetListAsync(s => s.SectionId == result.Section.Id);
            response.SectionConfigs = sectionConfigs.Select(s => (int)s.Type).ToList();
            response.IsHaveConfig = response.SectionConfigs.Any();

            //处理View层数据
            response.SectionDealTimeList = sectionConfigs.Select(x => new MatchesResponseDtoSectionDealTime { Type = x.Type, DateTimes = MatchDataSummaryDealDateTimes(x.GetConfig<SectionConfigsConfig>(), new DateTime(result.Match.MatchDay + DateTime.UnixEpoch.Ticks)), Config = x.Config }).ToList();

            #endregion

            #region 查询摘要数据
            if (response.SectionDealTimeList.Any())
            {
                response.SectionDealTimeList.ForEach(x =>
                {
                    //如果是三重玩法、全场比分和总进球的话
                    if (x.Type == PlayType.PlayType3 || x.Type == PlayType.PlayType2 || x.Type == PlayType.PlayType1)
                    {
                        response.Datas.Add(new MatchesResponseDtoSummaryData { Type = x.Type });
                    }
                });
            }
            #endregion

            #region 查询购买的权限

            // This is the same fixed free section as in SelectAsync, and all permission and
            // masking steps are skipped for it.
            if (result.Match.SectionId == Guid.Parse("11111111-1111-1111-1111-111111111131"))
            {
                //通用玩法免费
            }
            else
            {
                #region 查询付费解析
                var userVipMatches = await _userVipMatchesRepository.GetListAsync(x => x.UserId == CurrentUser.Id && x.MatchId == result.Match.Id);

                //如果已经购买过此场次，则以此场的为准
                var vipCardIds = userVipMatches.Select(x => x.CardId).ToList();
                // Unlike SelectAsync, the user's unexpired cards are queried only when no
                // per-match purchase exists.
                if (!vipCardIds.Any())
                {
                    var userVipCards = await _userVipCardsRepository.GetListAsync(x => x.UserId == CurrentUser.Id && x.EndDate >= DateTime.Now);
                    vipCardIds = userVipCards.OrderByDescending(x => x.EndDate).Select(x => x.VipCardId).ToList();
                }

                var vipCardsQuery = await _vipCardsRepository.GetQueryableAsync();
                var vipCardGroupsQuery = await _vipCardGroupsRepository.GetQueryableAsync();
                var vipCardQuery = from vcp in vipCardsQuery
                                   join vcg in vipCardGroupsQuery on vcp.GroupId equals vcg.Id
                                   select new { Card = vcp, Group = vcg };
                var vipCardDatas = vipCardQuery.Where(x => vipCardIds.Contains(x.Card.Id)).ToList();
                #endregion

                #region 服务方面处理
                if (response.MatchType == MatcheType.RQSF)
                {
                    response.SectionDealTimeList = response.SectionDealTimeList.Where(x => x.Type != PlayType.PlayType1).ToList();
                    response.Datas = response.Datas.Where(x => x.Type != PlayType.PlayType1).ToList();
                }
                else
                {

                    response.SectionDealTimeList = response.SectionDealTimeList.Where(x => x.Type != PlayType.PlayType4).ToList();
                    response.Datas = response.Datas.Where(x => x.Type != PlayType.PlayType4).ToList();
                }
                #endregion

                #region 查询可用的权游
                var playTypes = new List<PlayType>();
                vipCardDatas.Select(x => x.Card).ToList().ForEach(x =>
                {
                    var rightsConfig = JsonHelper.Deserialize<VipCardConfig>(x.RightsConfig);
                    if (rightsConfig != null)
                    {
                        playTypes.AddRange(rightsConfig.PlayTypes);
                    }
                });
                #endregion

                #region 查询摘要数据
                var dataList = new List<MatchesResponseDtoSummaryData>();
                // Summaries are read from the multi-data repository instead of the single-summary
                // one. Masking, confidence handling and the merge are the same as in SelectAsync.
                var summaryDatas = await _matchSummaryDataMultyRepository.GetListAsync(x => x.MatchId == result.Match.Id && x.SectionId == response.SectionId);
                summaryDatas.ForEach(x =>
                {
                    var hasPermission = playTypes.Any() && playTypes.Contains(x.Type);
                    switch (x.Type)
                    {
                        case PlayType.PlayType1:
                        case PlayType.PlayType2:
                        case PlayType.PlayType3:
                            var play5 = JsonHelper.Deserialize<PlayType5DataDto>(x.Data);
                            if (!hasPermission && result.Match.Status != (int)MatcheStatus.Over)
                            {
                                //将值改为0
                                play5.D.ForEach(d => { d[d.Count - 3] = 0; d[d.Count - 1] = -1; });
                            }
                            dataList.Add(new MatchesResponseDtoSummaryData { Type = x.Type, ConfidenceIndex = hasPermission ? x.ConfidenceIndex : -1, Data = play5, Result = x.Result, CreateDate = x.CreateDate });
                            break;
                    }
                });

                if (dataList.Any())
                {
                    #region 移除未實現的類型
                    response.Datas = response.Datas.Where(x => x.Type != PlayType.PlayType5).ToList();
                    #endregion
                }
                response.Datas = response.Datas.Select(x =>
                {
                    #region 查询能查看的玩法摘要数据
                    MatchesResponseDtoSummaryData data = dataList.FirstOrDefault(s => s.Type == x.Type);
                    if (data != null)
                    {
                        x.ConfidenceIndex = data.ConfidenceIndex;
                        x.Data = data.Data;
                        x.Result = data.Result;
                        x.CreateDate = data.CreateDate;
                    }
                    #endregion

                    return x;
                }).ToList();

                #endregion

                #region 查询购买卡片的套餐编码
                var boughtCards = new List<MatchesResponseDtoBoughtCards>();
                vipCardDatas.ForEach(x =>
                {
                    boughtCards.Add(new MatchesResponseDtoBoughtCards { Id = x.Card.Id, GroupCode = x.Group.Code });
                });
                response.BoughtCards = boughtCards;
                #endregion
            }

            #endregion

            return response;
        }


        /// <summary>
        /// Returns three times for a config: its deal time, its start time and its end time. For
        /// any other DealTime type the list comes back empty, even if the start or end configs are
        /// set. The match start is used as the reference, and day, or the local today when day is
        /// null, supplies the date for daily times.
        /// </summary>
        internal static List<DateTime> MatchDataSummaryDealDateTimes(SectionConfigsConfig config, DateTime startTime, DateTime? day = null)
        {
            var result = new List<DateTime>();
            switch (config.DealTime.Type)
            {
                case SectionConfigTimeType.MinBeforeTheEndOfTheGame:
                    // If the value is not an integer, minute stays 0 and the deal time equals
                    // startTime. For a 20:00 start and a value of "30", the result is 19:30.
                    int.TryParse(config.DealTime.Value, out int minute);
                    DateTime startMatchMinThan = startTime.AddMinutes(0 - minute);
                    result.Add(startMatchMinThan);
                    result.Add(GetStartDateTime(config, startTime, day));
                    result.Add(GetEndDateTime(config, startTime, day));
                    break;
                case SectionConfigTimeType.DailyBeforeConcurrentGames:
                    // The configured value is a time of day in the form HH:mm:ss, placed on
                    // the given day (the back-test passes the kick-off), else on today's local date.
                    // If parsing fails, the out value is DateTime.MinValue,
                    // which is never at or after startTime, so MinValue is returned unchanged.
                    DateTime.TryParseExact((day ?? DateTime.Now).ToString("yyyy-MM-dd") + " " + config.DealTime.Value, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime dailyBefore);

                    // The rollback is a single day. With a value of "12:00:00" and a start at
                    // 11:00 on the same date, 12:00 becomes 12:00 of the previous day. A start
                    // several days later is left on the date that was used.
                    if (dailyBefore >= startTime)
                    {
                        dailyBefore = dailyBefore.AddDays(-1);
                    }
                    // The three entries are always added in the same order, deal time, start time
                    // and end time, so callers can read them by index.
                    result.Add(dailyBefore);
                    result.Add(GetStartDateTime(config, startTime, day));
                    result.Add(GetEndDateTime(config, startTime, day));
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Same rules as the deal time, but based on StartTime. Any other type returns
        /// DateTime.MinValue.
        /// </summary>
        private static DateTime GetStartDateTime(SectionConfigsConfig config, DateTime startTime, DateTime? day)
        {
            DateTime result = DateTime.MinValue;
            switch (config.StartTime.Type)
            {
                case SectionConfigTimeType.MinBeforeTheEndOfTheGame:
                    // A value that is not an integer gives 0 minutes, so the start equals
                    // startTime.
                    int.TryParse(config.StartTime.Value, out int minute);
                    result = startTime.AddMinutes(0 - minute);
                    break;
                case SectionConfigTimeType.DailyBeforeConcurrentGames:
                    // If parsing fails, result becomes DateTime.MinValue, which is before any
                    // start, so no rollback happens.
                    DateTime.TryParseExact((day ?? DateTime.Now).ToString("yyyy-MM-dd") + " " + config.StartTime.Value, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out result);
                    if (result >= startTime)
                    {
                        result = result.AddDays(-1);
                    }
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Uses EndTime with the same two rules. Any other type leaves the DateTime.MinValue set
        /// above.
        /// </summary>
        private static DateTime GetEndDateTime(SectionConfigsConfig config, DateTime startTime, DateTime? day)
        {
            DateTime result = DateTime.MinValue;
            switch (config.EndTime.Type)
            {
                case SectionConfigTimeType.MinBeforeTheEndOfTheGame:
                    int.TryParse(config.EndTime.Value, out int minute);
                    result = startTime.AddMinutes(0 - minute);
                    break;
                case SectionConfigTimeType.DailyBeforeConcurrentGames:
                    // The daily parsing and the one-day rollback work as in GetStartDateTime, and
                    // a failed parse again yields DateTime.MinValue.
                    DateTime.TryParseExact((day ?? DateTime.Now).ToString("yyyy-MM-dd") + " " + config.EndTime.Value, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out result);
                    if (result >= startTime)
                    {
                        result = result.AddDays(-1);
                    }
                    break;
            }
            return result;
        }

    }
}
