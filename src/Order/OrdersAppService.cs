/*
 * Serves order operations for the signed-in user: creating orders, reading one order with its card
 * and linked match, and paging the user's VIP card, redemption-code and real-money orders.
 * Creation prices VIP card orders through the card service before the order manager builds the
 * entity. Every read filters on CurrentUser.Id as CreatorId, so each method returns only orders
 * the caller created. Read paths compose repository queryables with left joins, so a missing card,
 * group, team or section row yields null instead of dropping the order. Entities are then mapped
 * to DTOs through ObjectMapper, and the match referenced by the order's AdditionalInfo is attached
 * afterwards.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Volo.Abp;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.ObjectMapping;
using QuaviNia.XTime.SportAnalyse.Order.App.Dtos;
using QuaviNia.XTime.SportAnalyse.VipCard.App.Dtos;
using QuaviNia.XTime.SportAnalyse.Enum;
using QuaviNia.XTime.SportAnalyse.Order.Manager;
using Microsoft.Extensions.Logging;
using QuaviNia.XTime.SportAnalyse.Order;
using QuaviNia.XTime.SportAnalyse.VipCard;
using QuaviNia.XTime.SportAnalyse.VipCard.Manager;
using QuaviNia.XTime.SportAnalyse.Sport;
using QuaviNia.XTime.Site.Exceptions;
namespace QuaviNia.XTime.SportAnalyse.Order
{
    /// <summary>
    /// The class requires an authenticated caller, which lets every method rely on CurrentUser.Id
    /// to scope creation and lookups to that user.
    /// </summary>
    [Authorize]
    public class OrdersAppService : SportAnalyseAppService, IOrdersAppService
    {
        /// <summary>
        /// The repositories and managers below are injected once and only read afterwards. Queries
        /// start from their GetQueryableAsync results, so filters and joins are composed before
        /// anything is fetched.
        /// </summary>
        private readonly IOrdersRepository _ordersRepository;
        private readonly OrdersManager _ordersManager;
        private readonly ILogger<OrdersAppService> _logger;
        private readonly IVipCardsRepository _vipCardsRepository;
        private readonly IUserVipCardsRepository _userVipCardsRepository;
        private readonly IUserVipMatchesRepository _userVipMatchesRepository;
        private readonly UserVipCardsManager _userVipCardsManager;
        private readonly UserVipMatchesManager _userVipMatchesManager;
        private readonly IVipCardGroupsRepository _vipCardGroupsRepository;
        private readonly IMatchesRepository _matchesRepository;
        private readonly ITeamsRepository _teamsRepository;
        private readonly ISectionsRepository _sectionsRepository;
        private readonly IMysteryCodesRepository _mysteryCodesRepository;
        private readonly IMysteryCodesPublicAppService _mysteryCodesPublicAppService;
        private readonly IVipCardsAppService _vipCardsAppService;

        /// <summary>
        /// All dependencies arrive through constructor injection. The instance holds no per-request
        /// state beyond these references and the base class's CurrentUser and ObjectMapper.
        /// </summary>
        public OrdersAppService(
            IOrdersRepository ordersRepository,
            OrdersManager ordersManager,
            ILogger<OrdersAppService> logger,
            IVipCardsRepository vipCardsRepository,
            IUserVipCardsRepository userVipCardsRepository,
            IUserVipMatchesRepository userVipMatchesRepository,
            UserVipCardsManager userVipCardsManager,
            UserVipMatchesManager userVipMatchesManager,
            IVipCardGroupsRepository vipCardGroupsRepository,
            IMatchesRepository matchesRepository,
            ITeamsRepository teamsRepository,
            ISectionsRepository sectionsRepository,
            IMysteryCodesRepository mysteryCodesRepository,
            IMysteryCodesPublicAppService mysteryCodesPublicAppService,
            IVipCardsAppService vipCardsAppService)
        {
            // Each assignment stores one injected service. A field left unassigned here would stay
            // null and fail at its first use inside a request.
            this._ordersRepository = ordersRepository;
            this._ordersManager = ordersManager;
            this._logger = logger;
            this._vipCardsRepository = vipCardsRepository;
            this._userVipCardsRepository = userVipCardsRepository;
            this._userVipMatchesRepository = userVipMatchesRepository;
            this._userVipCardsManager = userVipCardsManager;
            this._userVipMatchesManager = userVipMatchesManager;
            this._vipCardGroupsRepository = vipCardGroupsRepository;
            this._matchesRepository = matchesRepository;
            this._teamsRepository = teamsRepository;
            this._sectionsRepository = sectionsRepository;
            this._mysteryCodesRepository = mysteryCodesRepository;
            this._mysteryCodesPublicAppService = mysteryCodesPublicAppService;
            this._vipCardsAppService = vipCardsAppService;
        }

        /// <summary>
        /// 创建订单
        /// </summary>
        public virtual async Task<OrdersCreateResponseDto> InsertAsync(OrdersCreateRequestDto input)
        {
            // This response object is never returned. Both branches below return the freshly
            // mapped order.
            OrdersCreateResponseDto response = new OrdersCreateResponseDto();
            // Taken before the switch because the VIP card branch reads the caller's earlier
            // orders from it. Nothing runs until the query is enumerated.
            var orderQuerable = await _ordersRepository.GetQueryableAsync();
            // Starts empty so the pricing check receives an empty list rather than null when no
            // earlier promotion codes exist.
            List<string> orderPromotions = new List<string>();
            VipCardsDto cardDto = null;
            // Redemption-code orders are stored as sent and return early. Every other category,
            // including unknown values through the default label, is treated as a VIP card
            // purchase and priced further down.
            switch (input.Category)
            {
                case OrderCategory.RedemptionCode:
                    {
                        // For redemption codes the TotalAmount comes straight from the request. No
                        // card lookup or price check happens on this path.
                        var redemptionOrder = await _ordersManager.CreateAsync(
                                input.ChannelId,
                                input.Category,
                                input.GoodsId,
                                input.AdditionalInfo,
                                input.Count,
                                input.TotalAmount,
                                CurrentUser.Id,
                                input.InviterCode
                            );
                        // The true argument is ABP's autoSave flag, so the row is saved before
                        // mapping and the response carries the stored values.
                        redemptionOrder = await _ordersRepository.InsertAsync(redemptionOrder, true);
                        return ObjectMapper.Map<Orders, OrdersCreateResponseDto>(redemptionOrder);
                    }
                // VipCard and default share this block. Any category not matched above follows the
                // card-pricing path.
                case OrderCategory.VipCard:
                default:
                    {
                        // Loads the card named by GoodsId. An id with no card row stops creation
                        // with DataNotExistsErrorException before any order exists.
                        var vipCard =await _vipCardsRepository.FirstOrDefaultAsync(x => x.Id == input.GoodsId);
                        if(vipCard == null)
                        {
                            throw new DataNotExistsErrorException(nameof(vipCard));
                        }
                        // The card is mapped to a DTO here because CheckVipCards works on the DTO
                        // and returns the version whose Price is used for the total.
                        cardDto = ObjectMapper.Map<VipCard.VipCards, VipCardsDto>(vipCard);
                        // Collects the promotion codes the caller has already used on
                        // non-cancelled orders for this same card. Codes that are null or empty
                        // are excluded, and cancelled orders do not count as used.
                        orderPromotions = orderQuerable.Where(x => x.CreatorId == CurrentUser.Id
                            && x.GoodsId == vipCard.Id
                            && x.Status != OrderStatus.Cancelled
                            && !string.IsNullOrEmpty(x.PromotionCode))
                            .Select(x => x.PromotionCode).ToList();
                        // Leaves the switch so the shared pricing and creation steps below run
                        // only for the VIP card path.
                        break;
                    }
            }
            //商品价格，商品优惠检查
            cardDto = await _vipCardsAppService.CheckVipCards(cardDto, orderPromotions);
            //创建订单
            var order = await _ordersManager.CreateAsync(
                    input.ChannelId,
                    input.Category,
                    input.GoodsId,
                    input.AdditionalInfo,
                    input.Count,
                    cardDto.Price * input.Count,
                    CurrentUser.Id,
                    input.InviterCode
                );
            // Saved immediately, the same way as the redemption branch, so the mapped response
            // reflects the persisted order.
            order = await _ordersRepository.InsertAsync(order, true);
            return ObjectMapper.Map<Orders, OrdersCreateResponseDto>(order);
        }

        /// <summary>
        /// 取单条数据
        /// </summary>
        public virtual async Task<OrdersDto> SelectAsync(Guid id)
        {
            // Group rows are joined through the card's GroupId, so both queryables are needed
            // before the combined query is built.
            var vipCardQueryable = await _vipCardsRepository.GetQueryableAsync();
            var vipCardGroupQueryable = await _vipCardGroupsRepository.GetQueryableAsync();

            // Left-joins the order to its card, then to the card's group. The where clause keeps
            // only the requested id and the caller's own orders, so another user's order id
            // behaves like a missing one.
            var data = (from p in (await _ordersRepository.GetQueryableAsync())
                              join card in vipCardQueryable on p.GoodsId equals card.Id into vipCards
                              from card in vipCards.DefaultIfEmpty()
                              join vipCardGroup in vipCardGroupQueryable on card.GroupId equals vipCardGroup.Id into vipCardGroups
                              from vipCardGroup in vipCardGroups.DefaultIfEmpty()
                              where p.Id == id && p.CreatorId == CurrentUser.Id
                              select new { Order = p, VipCard = card, VipCardGroup = vipCardGroup })
                              .FirstOrDefault();

            // Covers both an unknown id and an order owned by someone else. Both raise the same
            // DataNotExistsErrorException.
            if (data == null)
            {
                throw new DataNotExistsErrorException(nameof(data));
            }

            // Card and group may be null because of the left joins. The null-conditional
            // assignment below skips setting Category when no card DTO exists.
            var result = ObjectMapper.Map<Orders, OrdersDto>(data.Order);
            var vipCard = ObjectMapper.Map<VipCard.VipCards, VipCardsDto>(data.VipCard);
            var category = ObjectMapper.Map<VipCardGroups, VipCardsCagoryResponseDto>(data.VipCardGroup);
            vipCard?.Category = category;
            // At this point the result holds the order and its card. The branches below only add
            // Match, and an order whose card is neither category returns here unchanged.
            result.VipCard = vipCard;

            // 订单关联比赛信息
            if (vipCard?.Category == VipCardCategory.Vip)
            {
                var userVipMatchesQueryable = await _userVipMatchesRepository.GetQueryableAsync();
                var userVipCardsQueryable = await _userVipCardsRepository.GetQueryableAsync();
                var vipMatchQueryable = await _matchesRepository.GetQueryableAsync();
                var vipTeamQueryable = await _teamsRepository.GetQueryableAsync();
                var vipSectionQueryable = await _sectionsRepository.GetQueryableAsync();

                // Captured into a local so the query predicates below compare against one value.
                var vipUserId = CurrentUser.Id;


                // This is an Any query against the store. A caller with at least one
                // UserVipMatches row always takes this branch, even if they also hold cards.
                if (userVipMatchesQueryable.Any(x => x.UserId == vipUserId))
                {
                    // 会员
                    var userVipMatchIds = userVipMatchesQueryable.Where(x => x.UserId == vipUserId).Select(x => x.MatchId).ToList();
                    // Builds candidate matches from the caller's recorded match ids, newest
                    // StartTime first. Home team, visiting team and section are each left-joined
                    // through GroupJoin plus SelectMany with DefaultIfEmpty, so a missing team or
                    // section yields null instead of removing the match. The whole list is
                    // materialized before one entry is picked.
                    var matchInfos = vipMatchQueryable.Where(x => userVipMatchIds.Contains(x.Id))
                                         .OrderByDescending(x => x.StartTime)
                                         .GroupJoin(
                                             vipTeamQueryable,
                                             m => m.HomeTeamId,
                                             ht => ht.Id,
                                             (m, ht) => new { Match = m, HomeTeams = ht }
                                         )
                                         .SelectMany(
                                             x => x.HomeTeams.DefaultIfEmpty(),
                                             (x, ht) => new { x.Match, HomeTeam = ht }
                                         )
                                         .GroupJoin(
                                             vipTeamQueryable,
                                             x => x.Match.VisitingTeamId,
                                             vt => vt.Id,
                                             (x, vt) => new { x.Match, x.HomeTeam, VisitingTeams = vt }
                                         )
                                         .SelectMany(
                                             x => x.VisitingTeams.DefaultIfEmpty(),
                                             (x, vt) => new { x.Match, x.HomeTeam, VisitingTeam = vt }
                                         )
                                         .GroupJoin(
                                             vipSectionQueryable,
                                             x => x.Match.SectionId,
                                             s => s.Id,
                                             (x, s) => new { x.Match, x.HomeTeam, x.VisitingTeam, Section = s }
                                         )
                                         .SelectMany(
                                             x => x.Section.DefaultIfEmpty(),
                                             (x, s) => new { x.Match, x.HomeTeam, x.VisitingTeam, Section = s }
                                         )
                                         .ToList();

                    // AdditionalInfo holds the match id as text, so the match is found by
                    // comparing its Id string. An order whose AdditionalInfo is empty or names a
                    // match outside this candidate set leaves Match null.
                    var temp = matchInfos.FirstOrDefault(x => x.Match.Id.ToString() == data.Order.AdditionalInfo);

                    if (temp != null)
                    {
                        // The match maps through ObjectMapper, while the teams and section go
                        // through ToMatchItem, which passes a null row through as null.
                        result.Match = ObjectMapper.Map<Sport.Matches, OrdersPageResponseDtoMatches>(temp.Match);
                        result.Match.HomeTeam = ToMatchItem(temp.HomeTeam);
                        result.Match.VisitingTeam = ToMatchItem(temp.VisitingTeam);
                        result.Match.Section = ToMatchItem(temp.Section);

                    }
                }
                else if (userVipCardsQueryable.Any(x => x.UserId == vipUserId))
                {
                    // 游客
                    var tourists = userVipCardsQueryable.Where(x => x.UserId == vipUserId)
                                    .Select(x => x.VipCardId)
                                    .Distinct()
                                    .Join(vipCardQueryable, order => order, vipCard => vipCard.Id, (order, vipCard) => new { VipCard = vipCard })
                                    .ToList();
                    // Only the card bought in this order counts. If the caller's cards do not
                    // include the order's GoodsId, Match stays null.
                    var tourist = tourists.FirstOrDefault(x => x.VipCard.Id == data.Order.GoodsId);
                    if (tourist != null)
                    {
                        // For card holders the candidates are matches in the card's section whose
                        // StartTime is already past. The same three left joins as above follow.
                        var matchInfos = vipMatchQueryable.Where(x => x.StartTime < DateTime.Now)
                                      .Where(x => x.SectionId == tourist.VipCard.SectionId)
                                      .OrderByDescending(x => x.StartTime)
                                      .GroupJoin(
                                          vipTeamQueryable,
                                          m => m.HomeTeamId,
                                          ht => ht.Id,
                                          (m, ht) => new { Match = m, HomeTeams = ht }
                                      )
                                      .SelectMany(
                                          x => x.HomeTeams.DefaultIfEmpty(),
                                          (x, ht) => new { x.Match, HomeTeam = ht }
                                      )
                                      .GroupJoin(
                                          vipTeamQueryable,
                                          x => x.Match.VisitingTeamId,
                                          vt => vt.Id,
                                          (x, vt) => new { x.Match, x.HomeTeam, VisitingTeams = vt }
                                      )
                                      .SelectMany(
                                          x => x.VisitingTeams.DefaultIfEmpty(),
                                          (x, vt) => new { x.Match, x.HomeTeam, VisitingTeam = vt }
                                      )
                                      .GroupJoin(
                                          vipSectionQueryable,
                                          x => x.Match.SectionId,
                                          s => s.Id,
                                          (x, s) => new { x.Match, x.HomeTeam, x.VisitingTeam, Section = s }
                                      )
                                      .SelectMany(
                                          x => x.Section.DefaultIfEmpty(),
                                          (x, s) => new { x.Match, x.HomeTeam, x.VisitingTeam, Section = s }
                                      )
                                      .ToList();

                        // Same text comparison of match id against AdditionalInfo as in the member
                        // branch.
                        var temp = matchInfos.FirstOrDefault(x => x.Match.Id.ToString() == data.Order.AdditionalInfo);

                        if (temp != null)
                        {
                            result.Match = ObjectMapper.Map<Sport.Matches, OrdersPageResponseDtoMatches>(temp.Match);
                            result.Match.HomeTeam = ToMatchItem(temp.HomeTeam);
                            result.Match.VisitingTeam = ToMatchItem(temp.VisitingTeam);
                            result.Match.Section = ToMatchItem(temp.Section);
                        }
                    }
                }
                else
                {
                    // 免费
                    var matchInfos = vipMatchQueryable
                                      .Where(x => x.SectionId == Guid.Empty)
                                      .OrderByDescending(x => x.StartTime)
                                      .GroupJoin(
                                          vipTeamQueryable,
                                          m => m.HomeTeamId,
                                          ht => ht.Id,
                                          (m, ht) => new { Match = m, HomeTeams = ht }
                                      )
                                      .SelectMany(
                                          x => x.HomeTeams.DefaultIfEmpty(),
                                          (x, ht) => new { x.Match, HomeTeam = ht }
                                      )
                                      .GroupJoin(
                                          vipTeamQueryable,
                                          x => x.Match.VisitingTeamId,
                                          vt => vt.Id,
                                          (x, vt) => new { x.Match, x.HomeTeam, VisitingTeams = vt }
                                      )
                                      .SelectMany(
                                          x => x.VisitingTeams.DefaultIfEmpty(),
                                          (x, vt) => new { x.Match, x.HomeTeam, VisitingTeam = vt }
                                      )
                                      .GroupJoin(
                                          vipSectionQueryable,
                                          x => x.Match.SectionId,
                                          s => s.Id,
                                          (x, s) => new { x.Match, x.HomeTeam, x.VisitingTeam, Section = s }
                                      )
                                      .SelectMany(
                                          x => x.Section.DefaultIfEmpty(),
                                          (x, s) => new { x.Match, x.HomeTeam, x.VisitingTeam, Section = s }
                                      )
                                      .ToList();

                    // Picks the order's match by id text from the fixed candidate list. No match
                    // leaves the result without Match.
                    var temp = matchInfos.FirstOrDefault(x => x.Match.Id.ToString() == data.Order.AdditionalInfo);

                    if (temp != null)
                    {
                        result.Match = ObjectMapper.Map<Sport.Matches, OrdersPageResponseDtoMatches>(temp.Match);
                        result.Match.HomeTeam = ToMatchItem(temp.HomeTeam);
                        result.Match.VisitingTeam = ToMatchItem(temp.VisitingTeam);
                        result.Match.Section = ToMatchItem(temp.Section);
                    }
                }
                // VIP orders return here, so the mystery-code block below never runs for them.
                return result;
            }

            // Mystery-code orders go through the same three access branches as VIP orders. The
            // only difference is in the card-holder branch.
            if (vipCard?.Category == VipCardCategory.MysteryCode)
            {
                var userVipMatchesQueryable = await _userVipMatchesRepository.GetQueryableAsync();
                var userVipCardsQueryable = await _userVipCardsRepository.GetQueryableAsync();
                var vipMatchQueryable = await _matchesRepository.GetQueryableAsync();
                var vipTeamQueryable = await _teamsRepository.GetQueryableAsync();
                var vipSectionQueryable = await _sectionsRepository.GetQueryableAsync();

                var vipUserId = CurrentUser.Id;


                // As in the VIP block, recorded match rows take priority over held cards.
                if (userVipMatchesQueryable.Any(x => x.UserId == vipUserId))
                {
                    // 会员
                    var userVipMatchIds = userVipMatchesQueryable.Where(x => x.UserId == vipUserId).Select(x => x.MatchId).ToList();
                    // Candidates are again limited to the caller's recorded match ids, newest
                    // StartTime first, with teams and section left-joined.
                    var matchInfos = vipMatchQueryable.Where(x => userVipMatchIds.Contains(x.Id))
                                         .OrderByDescending(x => x.StartTime)
                                         .GroupJoin(
                                             vipTeamQueryable,
                                             m => m.HomeTeamId,
                                             ht => ht.Id,
                                             (m, ht) => new { Match = m, HomeTeams = ht }
                                         )
                                         .SelectMany(
                                             x => x.HomeTeams.DefaultIfEmpty(),
                                             (x, ht) => new { x.Match, HomeTeam = ht }
                                         )
                                         .GroupJoin(
                                             vipTeamQueryable,
                                             x => x.Match.VisitingTeamId,
                                             vt => vt.Id,
                                             (x, vt) => new { x.Match, x.HomeTeam, VisitingTeams = vt }
                                         )
                                         .SelectMany(
                                             x => x.VisitingTeams.DefaultIfEmpty(),
                                             (x, vt) => new { x.Match, x.HomeTeam, VisitingTeam = vt }
                                         )
                                         .GroupJoin(
                                             vipSectionQueryable,
                                             x => x.Match.SectionId,
                                             s => s.Id,
                                             (x, s) => new { x.Match, x.HomeTeam, x.VisitingTeam, Section = s }
                                         )
                                         .SelectMany(
                                             x => x.Section.DefaultIfEmpty(),
                                             (x, s) => new { x.Match, x.HomeTeam, x.VisitingTeam, Section = s }
                                         )
                                         .ToList();

                    // The order's AdditionalInfo must equal a candidate's Id as a string for Match
                    // to be set.
                    var temp = matchInfos.FirstOrDefault(x => x.Match.Id.ToString() == data.Order.AdditionalInfo);

                    if (temp != null)
                    {
                        result.Match = ObjectMapper.Map<Sport.Matches, OrdersPageResponseDtoMatches>(temp.Match);
                        result.Match.HomeTeam = ToMatchItem(temp.HomeTeam);
                        result.Match.VisitingTeam = ToMatchItem(temp.VisitingTeam);
                        result.Match.Section = ToMatchItem(temp.Section);
                    }
                }
                else if (userVipCardsQueryable.Any(x => x.UserId == vipUserId))
                {
                    // 游客
                    var tourists = userVipCardsQueryable.Where(x => x.UserId == vipUserId)
                                    .Select(x => x.VipCardId)
                                    .Distinct()
                                    .Join(vipCardQueryable, order => order, vipCard => vipCard.Id, (order, vipCard) => new { VipCard = vipCard })
                                    .ToList();
                    // Again only the card bought in this order qualifies the caller for
                    // section-based matches.
                    var tourist = tourists.FirstOrDefault(x => x.VipCard.Id == data.Order.GoodsId);
                    if (tourist != null)
                    {
                        // This card-holder filter compares RealStartTime with the current time,
                        // whereas the VIP block compares StartTime. Ordering still uses StartTime.
                        var matchInfos = vipMatchQueryable.Where(x => x.RealStartTime < DateTime.Now)
                                      .Where(x => x.SectionId == tourist.VipCard.SectionId)
                                      .OrderByDescending(x => x.StartTime)
                                      .GroupJoin(
                                          vipTeamQueryable,
                                          m => m.HomeTeamId,
                                          ht => ht.Id,
                                          (m, ht) => new { Match = m, HomeTeams = ht }
                                      )
                                      .SelectMany(
                                          x => x.HomeTeams.DefaultIfEmpty(),
                                          (x, ht) => new { x.Match, HomeTeam = ht }
                                      )
                                      .GroupJoin(
                                          vipTeamQueryable,
                                          x => x.Match.VisitingTeamId,
                                          vt => vt.Id,
                                          (x, vt) => new { x.Match, x.HomeTeam, VisitingTeams = vt }
                                      )
                                      .SelectMany(
                                          x => x.VisitingTeams.DefaultIfEmpty(),
                                          (x, vt) => new { x.Match, x.HomeTeam, VisitingTeam = vt }
                                      )
                                      .GroupJoin(
                                          vipSectionQueryable,
                                          x => x.Match.SectionId,
                                          s => s.Id,
                                          (x, s) => new { x.Match, x.HomeTeam, x.VisitingTeam, Section = s }
                                      )
                                      .SelectMany(
                                          x => x.Section.DefaultIfEmpty(),
                                          (x, s) => new { x.Match, x.HomeTeam, x.VisitingTeam, Section = s }
                                      )
                                      .ToList();

                        // Same id-as-text lookup. A miss leaves Match null and the order is still
                        // returned.
                        var temp = matchInfos.FirstOrDefault(x => x.Match.Id.ToString() == data.Order.AdditionalInfo);

                        if (temp != null)
                        {
                            result.Match = ObjectMapper.Map<Sport.Matches, OrdersPageResponseDtoMatches>(temp.Match);
                            result.Match.HomeTeam = ToMatchItem(temp.HomeTeam);
                            result.Match.VisitingTeam = ToMatchItem(temp.VisitingTeam);
                            result.Match.Section = ToMatchItem(temp.Section);
                        }
                    }
                }
                else
                {
                    // 免费
                    var matchInfos = vipMatchQueryable
                                      .Where(x => x.SectionId == Guid.Empty)
                                      .OrderByDescending(x => x.StartTime)
                                      .GroupJoin(
                                          vipTeamQueryable,
                                          m => m.HomeTeamId,
                                          ht => ht.Id,
                                          (m, ht) => new { Match = m, HomeTeams = ht }
                                      )
                                      .SelectMany(
                                          x => x.HomeTeams.DefaultIfEmpty(),
                                          (x, ht) => new { x.Match, HomeTeam = ht }
                                      )
                                      .GroupJoin(
                                          vipTeamQueryable,
                                          x => x.Match.VisitingTeamId,
                                          vt => vt.Id,
                                          (x, vt) => new { x.Match, x.HomeTeam, VisitingTeams = vt }
                                      )
                                      .SelectMany(
                                          x => x.VisitingTeams.DefaultIfEmpty(),
                                          (x, vt) => new { x.Match, x.HomeTeam, VisitingTeam = vt }
                                      )
                                      .GroupJoin(
                                          vipSectionQueryable,
                                          x => x.Match.SectionId,
                                          s => s.Id,
                                          (x, s) => new { x.Match, x.HomeTeam, x.VisitingTeam, Section = s }
                                      )
                                      .SelectMany(
                                          x => x.Section.DefaultIfEmpty(),
                                          (x, s) => new { x.Match, x.HomeTeam, x.VisitingTeam, Section = s }
                                      )
                                      .ToList();

                    // Resolves the order's match from the fallback list by comparing id text.
                    var temp = matchInfos.FirstOrDefault(x => x.Match.Id.ToString() == data.Order.AdditionalInfo);

                    if (temp != null)
                    {
                        result.Match = ObjectMapper.Map<Sport.Matches, OrdersPageResponseDtoMatches>(temp.Match);
                        result.Match.HomeTeam = ToMatchItem(temp.HomeTeam);
                        result.Match.VisitingTeam = ToMatchItem(temp.VisitingTeam);
                        result.Match.Section = ToMatchItem(temp.Section);
                    }
                }
                // Mystery-code orders return here whether or not a match was found.
                return result;
            }
            // Reached when the order has no card or its card category is neither Vip nor
            // MysteryCode. In that case the result holds only the order and card, with no Match.
            return result;
        }

        /// <summary>
        /// A match's team as shown with an order; null when the team row is missing.
        /// </summary>
        private static Dtos.OrdersMatchItemDto ToMatchItem(Teams team)
        {
            // Keeps only Id, Title and ICO from the team. A null team, which comes from an
            // unmatched left join, gives a null item so the caller needs no null check.
            return team == null ? null : new() { Id = team.Id, Title = team.Title, ICO = team.ICO };
        }

        /// <summary>
        /// A match's section as shown with an order; null when the section row is missing.
        /// </summary>
        private static Dtos.OrdersMatchItemDto ToMatchItem(Sections section)
        {
            // Same projection for a section row, sharing the item DTO type with teams so
            // Match.Section and the team fields look alike.
            return section == null ? null : new() { Id = section.Id, Title = section.Title, ICO = section.ICO };
        }

        /// <summary>
        /// 获取会员订单列表（普通-会员-密令卡）
        /// </summary>
        public virtual async Task<PagedResultDto<OrdersVipCardCategoryPageResponseDto>> GetVipCardOrderPageAsync(OrdersVipCardCategoryPageRequestDto input)
        {
            // Any exception in this body, including mapping or query failures, is rethrown as a
            // UserFriendlyException carrying the original message at Warning log level.
            try
            {
                PagedResultDto<OrdersVipCardCategoryPageResponseDto> result = new PagedResultDto<OrdersVipCardCategoryPageResponseDto>();
                // A PagedAndSortedResultRequestDto is built so PageBy can apply skip and take.
                // Page size and skip come from the request's PageSize and GetSkipCount.
                var page = new PagedAndSortedResultRequestDto();
                page.MaxResultCount = input.PageSize;
                page.SkipCount = input.GetSkipCount();

                //orders
                var orders = await _ordersRepository.GetQueryableAsync();
                //vipCard
                var vipCardQueryable = await _vipCardsRepository.GetQueryableAsync();
                var vipCardGroupQueryable = await _vipCardGroupsRepository.GetQueryableAsync();

                // Left-joins each order to its card and the card's group. The where clause keeps
                // the caller's orders in the requested channel whose card Category is Vip, newest
                // CreationTime first, so page slices stay in a stable order.
                var data = (from p in orders
                                  join vipCard in vipCardQueryable on p.GoodsId equals vipCard.Id into vipCards
                                  from vipCard in vipCards.DefaultIfEmpty()
                                  join vipCardGroup in vipCardGroupQueryable on vipCard.GroupId equals vipCardGroup.Id into vipCardGroups
                                  from vipCardGroup in vipCardGroups.DefaultIfEmpty()
                                  where (p.CreatorId == CurrentUser.Id) && vipCard.Category == VipCardCategory.Vip &&
                                        (p.ChannelId == input.ChannelId)
                                  orderby p.CreationTime descending
                                  select new { Order = p, VipCard = vipCard, VipCardGroup = vipCardGroup });

                // Counted on the filtered query before paging, so TotalCount is the full number of
                // matches. For example, 25 matching orders with PageSize 10 report 25 while each
                // page holds at most 10 items.
                long totalCount = data.Count();

                // PageBy runs in the query and ToList fetches one page. Mapping happens in memory
                // afterwards, because ObjectMapper calls cannot be translated into the store
                // query.
                var list = data.PageBy(page).ToList()
                                  .Select(x =>
                                  {
                                      OrdersVipCardCategoryPageResponseDto response = ObjectMapper.Map<Orders, OrdersVipCardCategoryPageResponseDto>(x.Order);
                                      var vipCard = ObjectMapper.Map<VipCard.VipCards, VipCardsDto>(x.VipCard);
                                      var category = ObjectMapper.Map<VipCardGroups, VipCardsCagoryResponseDto>(x.VipCardGroup);
                                      // Unlike SelectAsync, this assigns Category without a null
                                      // check. It relies on every row carrying a card DTO.
                                      vipCard.Category = category;
                                      response.Goods = vipCard;
                                      return response;
                                  })
                                  .ToList();

                //获取比赛Id
                var matchesIds = list.Where(x => x.Goods.Category == VipCardCategory.Vip && !string.IsNullOrEmpty(x.AdditionalInfo))
                    .Select(x => x.AdditionalInfo).ToList();

                //获取所有比赛信息
                var vipMatchQueryable = await _matchesRepository.GetQueryableAsync();
                var vipTeamQueryable = await _teamsRepository.GetQueryableAsync();
                var vipSectionQueryable = await _sectionsRepository.GetQueryableAsync();
                var userVipMatchesQueryable = await _userVipMatchesRepository.GetQueryableAsync();

                // Matches are filtered by comparing their Id as text with the collected strings,
                // then home team, visiting team and section are left-joined. The list is
                // materialized once and searched in memory for each order.
                var matchList = vipMatchQueryable.Where(x => matchesIds.Contains(x.Id.ToString()))
                                      .GroupJoin(
                                          vipTeamQueryable,
                                          m => m.HomeTeamId,
                                          ht => ht.Id,
                                          (m, ht) => new { Match = m, HomeTeams = ht }
                                      )
                                      .SelectMany(
                                          x => x.HomeTeams.DefaultIfEmpty(),
                                          (x, ht) => new { x.Match, HomeTeam = ht }
                                      )
                                      .GroupJoin(
                                          vipTeamQueryable,
                                          x => x.Match.VisitingTeamId,
                                          vt => vt.Id,
                                          (x, vt) => new { x.Match, x.HomeTeam, VisitingTeams = vt }
                                      )
                                      .SelectMany(
                                          x => x.VisitingTeams.DefaultIfEmpty(),
                                          (x, vt) => new { x.Match, x.HomeTeam, VisitingTeam = vt }
                                      )
                                      .GroupJoin(
                                          vipSectionQueryable,
                                          x => x.Match.SectionId,
                                          s => s.Id,
                                          (x, s) => new { x.Match, x.HomeTeam, x.VisitingTeam, Section = s }
                                      )
                                      .SelectMany(
                                          x => x.Section.DefaultIfEmpty(),
                                          (x, s) => new { x.Match, x.HomeTeam, x.VisitingTeam, Section = s }
                                      )
                                      .ToList();

                //获取比赛数据
                list.ForEach(x =>
                {
                    // Finds the order's match by id text. Orders with no AdditionalInfo, or whose
                    // match is missing, return early and keep Match null.
                    var match = matchList.FirstOrDefault(s => s.Match.Id.ToString() == x.AdditionalInfo);
                    if (match == null)
                    {
                        return;
                    }

                    // The mapped match gets its team and section items from the joined rows, with
                    // nulls kept wherever a joined row was absent.
                    x.Match = ObjectMapper.Map<Sport.Matches, OrdersPageResponseDtoMatches>(match.Match);

                    x.Match.HomeTeam = ToMatchItem(match.HomeTeam);
                    x.Match.VisitingTeam = ToMatchItem(match.VisitingTeam);
                    x.Match.Section = ToMatchItem(match.Section);
                });

                // Built from the pre-paging count and the mapped page, so the client can compute
                // page totals.
                result = new PagedResultDto<OrdersVipCardCategoryPageResponseDto>(totalCount, list);
                return result;

            }
            catch (Exception ex)
            {
                // The original exception is not kept as the inner exception. Only its message
                // reaches the caller, and empty strings are passed for the code and details
                // arguments.
                throw new UserFriendlyException(ex.Message, string.Empty, string.Empty, null, LogLevel.Warning);
            }

        }

        /// <summary>
        /// 红包明细
        /// </summary>
        public virtual async Task<PagedResultDto<OrdersRewardCategoryPageResponseDto>> GetRewardPageAsync(OrdersRewardCategoryPageRequestDto input)
        {
            // Failures are rethrown as UserFriendlyException with the original message, as in the
            // VIP page query.
            try
            {
                PagedResultDto<OrdersRewardCategoryPageResponseDto> result = new PagedResultDto<OrdersRewardCategoryPageResponseDto>();
                // Paging parameters come from the request the same way as in
                // GetVipCardOrderPageAsync.
                var page = new PagedAndSortedResultRequestDto();
                page.MaxResultCount = input.PageSize;
                page.SkipCount = input.GetSkipCount();

                //orders
                var orders = await _ordersRepository.GetQueryableAsync();
                //vipCard
                var vipCardQueryable = await _vipCardsRepository.GetQueryableAsync();

                // Keeps the caller's RedemptionCode orders in the requested channel, newest first.
                // No card join is applied here, so these rows do not depend on a card existing.
                var query =  orders
                    .OrderByDescending(orders => orders.CreationTime)
                                  .Where(orders => orders.CreatorId == CurrentUser.Id &&
                                                   orders.Category == OrderCategory.RedemptionCode &&
                                                   (orders.ChannelId == input.ChannelId));
                // Wrapping the order in an anonymous object lets the optional status filter below
                // be added to the same query before counting.
                var data = query.Select(x=>new { Order = x});
                // A null Status means all statuses. Any given value keeps only orders with exactly
                // that status.
                if (input.Status != null)
                {
                    data = data.Where(x => x.Order.Status == input.Status);
                }

                // Counted after the optional status filter and before paging, so the total matches
                // what the pages walk through.
                long totalCount = data.Count();

                // Projects only the listed order fields inside the query, so just those columns
                // are read for the page.
                var list = data.PageBy(page)
                                  .Select(x => new OrdersRewardCategoryPageResponseDto
                                  {
                                      Category = x.Order.Category,
                                      FinishTime = x.Order.FinishTime,
                                      Id = x.Order.Id,
                                      No = x.Order.No,
                                      PayDate = x.Order.PayDate,
                                      PaymentStatus = x.Order.PaymentStatus,
                                      Status = x.Order.Status,
                                      TotalPayMoney = x.Order.TotalPayMoney
                                  })
                                  .ToList();

                // Pairs the full count with the current page of projected rows.
                result = new PagedResultDto<OrdersRewardCategoryPageResponseDto>(totalCount, list);
                return result;

            }
            catch (Exception ex)
            {
                // Any failure reaches the client as a UserFriendlyException with the original
                // message, logged at Warning.
                throw new UserFriendlyException(ex.Message, null, null, null, LogLevel.Warning);
            }

        }

        /// <summary>
        /// 充值明细
        /// </summary>
        public virtual async Task<PagedResultDto<OrdersRewardCategoryPageResponseDto>> GetRechargePageAsync(OrdersRewardCategoryPageRequestDto input)
        {
            // Same exception wrapping as the redemption-code page.
            try
            {
                PagedResultDto<OrdersRewardCategoryPageResponseDto> result = new PagedResultDto<OrdersRewardCategoryPageResponseDto>();
                var page = new PagedAndSortedResultRequestDto();
                page.MaxResultCount = input.PageSize;
                // Skip and page size come from the request via GetSkipCount and PageSize.
                page.SkipCount = input.GetSkipCount();

                //orders
                var orders = await _ordersRepository.GetQueryableAsync();
                //vipCard
                var vipCardQueryable = await _vipCardsRepository.GetQueryableAsync();

                // Same query shape as GetRewardPageAsync, but limited to RealMoney orders. The
                // caller and channel filters still apply.
                var query = orders
                    .OrderByDescending(orders => orders.CreationTime)
                                  .Where(orders => orders.CreatorId == CurrentUser.Id &&
                                                   orders.Category == OrderCategory.RealMoney &&
                                                   (orders.ChannelId == input.ChannelId));
                var data = query.Select(x => new { Order = x });
                // Status filtering is optional. When Status is null, every RealMoney order of the
                // caller in the channel is listed.
                if (input.Status != null)
                {
                    data = data.Where(x => x.Order.Status == input.Status);
                }

                // Total is taken after filtering and before paging.
                long totalCount = data.Count();

                // Same field projection as the redemption page, so both lists share
                // OrdersRewardCategoryPageResponseDto.
                var list = data.PageBy(page)
                                  .Select(x => new OrdersRewardCategoryPageResponseDto
                                  {
                                      Category = x.Order.Category,
                                      FinishTime = x.Order.FinishTime,
                                      Id = x.Order.Id,
                                      No = x.Order.No,
                                      PayDate = x.Order.PayDate,
                                      PaymentStatus = x.Order.PaymentStatus,
                                      Status = x.Order.Status,
                                      TotalPayMoney = x.Order.TotalPayMoney
                                  }).ToList();

                // Returns the total count with this page's projected rows.
                result = new PagedResultDto<OrdersRewardCategoryPageResponseDto>(totalCount, list);
                return result;

            }
            catch (Exception ex)
            {
                // Wraps any failure in a UserFriendlyException with the original message at
                // Warning level.
                throw new UserFriendlyException(ex.Message, null, null, null, LogLevel.Warning);
            }

        }
    }
}
