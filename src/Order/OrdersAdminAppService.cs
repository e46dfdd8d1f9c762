/*
 * Handles admin-side queries on orders for VIP cards. It looks up single orders, pages through
 * filtered orders, and works out the distribution commission owed to a buyer's inviters. Orders
 * are inner-joined to their card (through GoodsId) and to the card's group. The paging method then
 * copies card fields onto each mapped order and, for match-category cards, loads the referenced
 * match with its teams and section. The commission method combines the buyer's relationship layers
 * with the per-layer distribution configs of the purchased card.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Uow;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.SportAnalyse.Enum;
using QuaviNia.XTime.SportAnalyse.Order.Admin.Dtos;
using QuaviNia.XTime.SportAnalyse.Order.Manager;
using QuaviNia.XTime.SportAnalyse.Sport;
using QuaviNia.XTime.SportAnalyse.VipCard;
using QuaviNia.XTime.SportAnalyse.VipCard.Admin.Dtos;
using QuaviNia.XTime.SportAnalyse.VipCard.Manager;
using QuaviNia.XTime.SportAnalyse.VipCard.Shop.Dtos;

namespace QuaviNia.XTime.SportAnalyse.Order
{
    public class OrdersAdminAppService : SportAnalyseAppService, IOrdersAdminAppService
    {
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
        private readonly Site.User.IUserRelationshipsAdminAppService _userRelationshipsAdminAppService;
        private readonly IVipCardsAdminAppService _vipCardsAdminAppService;


        /// <summary>
        /// 构造函数
        /// </summary>
        public OrdersAdminAppService(IOrdersRepository ordersRepository, OrdersManager ordersManager,
            Microsoft.Extensions.Logging.ILogger<OrdersAppService> logger, IVipCardsRepository vipCardsRepository,
            IUserVipCardsRepository userVipCardsRepository, IUserVipMatchesRepository userVipMatchesRepository,
            UserVipCardsManager userVipCardsManager, UserVipMatchesManager userVipMatchesManager,
            IVipCardGroupsRepository vipCardGroupsRepository, IMatchesRepository matchesRepository, ITeamsRepository teamsRepository,
            ISectionsRepository sectionsRepository, Site.User.IUserRelationshipsAdminAppService userRelationshipsAdminAppService,
            IVipCardsAdminAppService vipCardsAdminAppService)
        {
            _ordersRepository = ordersRepository;
            _ordersManager = ordersManager;
            _logger = logger;
            _vipCardsRepository = vipCardsRepository;
            _userVipCardsRepository = userVipCardsRepository;
            _userVipMatchesRepository = userVipMatchesRepository;
            _userVipCardsManager = userVipCardsManager;
            _userVipMatchesManager = userVipMatchesManager;
            _vipCardGroupsRepository = vipCardGroupsRepository;
            _matchesRepository = matchesRepository;
            _teamsRepository = teamsRepository;
            _sectionsRepository = sectionsRepository;
            _userRelationshipsAdminAppService = userRelationshipsAdminAppService;
            _vipCardsAdminAppService = vipCardsAdminAppService;
        }

        /// <summary>
        /// Returns null when the order is missing, and also when its GoodsId matches no card or the
        /// card has no group, because the joins are inner joins. Only the order entity is mapped;
        /// the card and group rows only filter.
        /// </summary>
        public virtual async Task<OrdersDto?> SelectAsync(Guid id)
        {
            var queryable = await _ordersRepository.GetQueryableAsync().ConfigureAwait(false);
            var vipCardsQueryable = await _vipCardsRepository.GetQueryableAsync().ConfigureAwait(false);
            var vipCardGroupsQueryable = await _vipCardGroupsRepository.GetQueryableAsync().ConfigureAwait(false);
            var queryableJoin = from o in queryable
                                    join v in vipCardsQueryable on o.GoodsId equals v.Id
                                    join g in vipCardGroupsQueryable on v.GroupId equals g.Id
                                    select new
                                    {
                                        o,
                                        v,
                                        g
                                    };
            var dto = await AsyncExecuter.FirstOrDefaultAsync(queryableJoin.Where(x => x.o.Id == id));
            return dto == null ? null : ObjectMapper.Map<Orders, OrdersDto>(dto.o);
        }

        /// <summary>
        /// 根据查询条件获取分页结果数据（vipCards）
        /// </summary>
        /// <param name="input">接口传入参数（会员卡信息）</param>
        /// <returns>分页结果对象</returns>
        public virtual async Task<PagedResultDto<OrdersPageResponseDto>> GetVipCardOrderPageAsync(OrdersPageRequestDto input)
        {
            //获取查询对象
            var vipCardsQueryable = await _vipCardsRepository.GetQueryableAsync().ConfigureAwait(false);
            var queryable = await _ordersRepository.GetQueryableAsync().ConfigureAwait(false);
            var vipCardGroupsQueryable = await _vipCardGroupsRepository.GetQueryableAsync().ConfigureAwait(false);
            var queryableJoin = from o in queryable
                                    join v in vipCardsQueryable on o.GoodsId equals v.Id
                                    join g in vipCardGroupsQueryable on v.GroupId equals g.Id
                                    select new
                                    {
                                        o,
                                        v,
                                        g
                                    };

            //构建过滤条件
            var queryableResult = queryableJoin
                .WhereIf(input.UserId != null, x => x.o.CreatorId == input.UserId)
                .WhereIf(input.PayState != null, x => x.o.PaymentStatus == input.PayState)
                .WhereIf(input.Category != null, x => x.v.Category == input.Category);

            //计算结果总数
            var count = await AsyncExecuter.CountAsync(queryableResult);

            if (count > 0)
            {
                //创建分页结果对象
                var result = new PagedResultDto<OrdersPageResponseDto>(count);

                //设定排序
                var sorting = input.Sorting;
                // The string sort is resolved against the anonymous join row, so a caller's sort
                // key must name a member through o, v or g. The default is the newest order first.
                if (string.IsNullOrEmpty(sorting))
                {
                    sorting = "o.CreationTime desc";
                }

                //获取分页查询结果
                var pageRows = await AsyncExecuter.ToListAsync(queryableResult
                    .OrderBy(sorting).Skip(input.SkipCount).Take(input.MaxResultCount));

                //映射
                var dtoListTmp = ObjectMapper.Map<List<Orders>, List<OrdersPageResponseDto>>(pageRows.Select(x => x.o).ToList());

                foreach (var item in dtoListTmp)
                {
                    // The page row for this DTO is found by order id, which gives access to the
                    // joined card.
                    var vipCard = pageRows.FirstOrDefault(x => x.o.Id == item.Id);
                    if (vipCard != null)
                    {
                        item.Goods.Rights = vipCard.v.Rights;
                        item.Goods.EquityConfigs = vipCard.v.EquityConfigs;
                        item.Goods.Category = vipCard.v.Category;

                        if (item.Goods.EquityConfigs!=null&& item.Goods.EquityConfigs.Any())
                        {
                            // Keeps only the three customization equity entries. For example, a
                            // card whose configs hold CustomizationContent2 and one other equity
                            // type returns only the CustomizationContent2 entry.
                            item.Goods.EquityConfigs=item.Goods.EquityConfigs.Where(x=>x.Equity== VipCardConfigEquityType.CustomizationContent1|| x.Equity == VipCardConfigEquityType.CustomizationContent2|| x.Equity == VipCardConfigEquityType.CustomizationContent3).ToList();
                        }
                    }
                }


                // 查询比赛列表，方便后面赋值
                var orderMatches = dtoListTmp.Where(x => x.Goods.Category == VipCardCategory.Match && !string.IsNullOrEmpty(x.AdditionalInfo)).Select(x => x.AdditionalInfo).ToList();
                var matchQueryable = await _matchesRepository.GetQueryableAsync().ConfigureAwait(false);
                var teamQueryable = await _teamsRepository.GetQueryableAsync().ConfigureAwait(false);
                var sectionQueryable = await _sectionsRepository.GetQueryableAsync().ConfigureAwait(false);
                // The home team, visiting team and section are all inner-joined, so a match
                // lacking any of them is not returned and its order's Match stays unset.
                var matchQueryableJoin = from m in matchQueryable
                                             join ht in teamQueryable
                                          on m.HomeTeamId equals ht.Id
                                             join vt in teamQueryable
                                          on m.VisitingTeamId equals vt.Id
                                             join s in sectionQueryable
                                          on m.SectionId equals s.Id
                                             select new
                                             {
                                                 Match = m,
                                                 HomeTeam = ht,
                                                 VisitingTeam = vt,
                                                 Section = s
                                             };
                // Matches are filtered by comparing their id in string form against the collected
                // AdditionalInfo values, so AdditionalInfo must hold the id text exactly.
                var matchList = await AsyncExecuter.ToListAsync(matchQueryableJoin.Where(x => orderMatches.Contains(x.Match.Id.ToString())));
                dtoListTmp.ForEach(x =>
                {
                    // Uses the same string comparison as the query to pair each order with its
                    // loaded match.
                    var matchChild = matchList.FirstOrDefault(s => s.Match.Id.ToString() == x.AdditionalInfo);
                    if (matchChild == null)
                    {
                        // Returning from the lambda skips only this order; orders without a loaded
                        // match keep no Match data.
                        return;
                    }
                    x.Match = ObjectMapper.Map<Matches, OrdersPageResponseDtoMatches>(matchChild.Match);
                    // Each team and the section are reduced to Id, Title and ICO.
                    x.Match.HomeTeam = new OrdersPageResponseDtoTeam { Id = matchChild.HomeTeam.Id, Title = matchChild.HomeTeam.Title, ICO = matchChild.HomeTeam.ICO };
                    x.Match.VisitingTeam = new OrdersPageResponseDtoTeam { Id = matchChild.VisitingTeam.Id, Title = matchChild.VisitingTeam.Title, ICO = matchChild.VisitingTeam.ICO };
                    x.Match.Section = new OrdersPageResponseDtoSection { Id = matchChild.Section.Id, Title = matchChild.Section.Title, ICO = matchChild.Section.ICO };
                });

                //设定结果
                result.Items = dtoListTmp;

                return result;
            }

            // Reached when no order passes the filters; the result is empty with a zero total.
            return new PagedResultDto<OrdersPageResponseDto>();
        }
        /// <summary>
        /// ABP runs the whole commission calculation inside one unit of work.
        /// </summary>
        [UnitOfWork]
        public virtual async Task<List<UserDistributionCommissionDto>> GetVipCardOrderDistributionAsync(OrdersCommisionDto order)
        {
            //定义结果
            List<UserDistributionCommissionDto> commissionDtos = new List<UserDistributionCommissionDto>();
            // A null order is reported as missing data. An order with no creator, or with an empty
            // Guid as creator, is rejected as a bad parameter, because the creator is who the
            // upline is looked up for.
            if (order == null)
            {
                throw new DataNotExistsErrorException("Order");
            }
            if (order.CreatorId == null || order.CreatorId == Guid.Empty)
            {
                throw new ParameterValueErrorException(nameof(order.CreatorId));
            }
            // 查询当前用户的上级
            List<Site.User.Admin.Dtos.UserRelationshipDto> userRelations = await _userRelationshipsAdminAppService.SelectAsync(string.Empty, order.CreatorId.Value).ConfigureAwait(false);
            // A buyer with no inviters gets an empty list rather than an error.
            if (!userRelations.Any())
            {
                return commissionDtos;
            }
            // 收集所有对应等级上的分佣信息
            VipCardsDto vipCard = await _vipCardsAdminAppService.SelectAsync(order.GoodsId).ConfigureAwait(false);
            if (vipCard == null)
            {
                return commissionDtos;
            }
            if (vipCard.RightsConfig?.Distribution?.Configs == null || !vipCard.RightsConfig.Distribution.Configs.Any())
            {
                return commissionDtos;
            }
            foreach (Site.User.Admin.Dtos.UserRelationshipDto relation in userRelations)
            {
                // Takes the first config whose Layer equals the relationship's layer. Layers
                // without a config are skipped and add no entry.
                var config = vipCard.RightsConfig.Distribution.Configs.Where(x => x.Layer == relation.Layer).FirstOrDefault();
                if (config == null)
                {
                    continue;
                }
                // A config type other than the two handled cases leaves the commission at 0, yet
                // an entry is still added for that inviter.
                decimal commission = 0;
                switch (config.Type)
                {
                    case DistributionProportionType.DistributionDiscountRate:
                        // Value is a rate in ten-thousandths of the paid amount. For example,
                        // TotalPayMoney 200 with Value 1500 gives 200 * 1500 / 10000 = 30.
                        commission = order.TotalPayMoney * config.Value / 10000;
                        break;
                    case DistributionProportionType.DistributionFixedAmount:
                        // Value is a fixed amount in hundredths, independent of the order total.
                        // For example, Value 500 gives 5.
                        commission = config.Value / 100;
                        break;
                }
                // Each matched relationship adds one entry pairing the inviter with the computed
                // commission.
                commissionDtos.Add(new UserDistributionCommissionDto()
                {
                    UserId = relation.InviterId,
                    Commission = commission,
                });
            }
            // Holds one entry per relationship whose layer had a config, in the order the
            // relationships were returned.
            return commissionDtos;
        }
    }
}
