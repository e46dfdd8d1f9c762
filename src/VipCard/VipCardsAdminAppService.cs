/*
 * Serves admin requests for VIP cards: a paged, filtered list joined with each card's group,
 * creation of a card, and lookup of one card by id. The list builds a single LINQ query over the
 * card and group repositories, always filters by sport, applies optional filters, orders by Sort
 * descending, then counts and pages it. Creation builds the entity through VipCardsManager with
 * the current tenant, saves it at once through the repository, and maps the saved entity to the
 * response. Lookup throws DataNotExistsErrorException when no card has the id.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.SportAnalyse.VipCard.Admin.Dtos;
using QuaviNia.XTime.Site.Exceptions;
using System.Linq.Expressions;
using Volo.Abp.Uow;
using QuaviNia.XTime.SportAnalyse.VipCard.Manager;

namespace QuaviNia.XTime.SportAnalyse.VipCard
{
    /// <summary>
    /// With no policy or roles given, ASP.NET Core lets any authenticated caller use every method
    /// of this service.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize]
    public class VipCardsAdminAppService : SportAnalyseAppService, IVipCardsAdminAppService
    {
        private readonly IVipCardsRepository _vipCardsRepository;
        private readonly IVipCardGroupsRepository _vipCardGroupsRepository;
        private readonly VipCardsManager _vipCardsManager;
        public VipCardsAdminAppService(IVipCardsRepository vipCardsRepository, IVipCardGroupsRepository vipCardGroupsRepository, VipCardsManager vipCardsManager)
        {
            _vipCardsRepository = vipCardsRepository;
            _vipCardGroupsRepository = vipCardGroupsRepository;
            _vipCardsManager = vipCardsManager;
        }

        /// <summary>
        /// 根据条件分页获取数据
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual async Task<PagedResultDto<VipCardsPageResponseDto>> GetPageAsync(VipCardsPageRequestDto input)
        {
            var pagedResultDto = new PagedResultDto<VipCardsPageResponseDto>();

            var pagedAndSortedResultRequestDto = new PagedAndSortedResultRequestDto();

            try
            {
                // PageSize becomes the take count, and the request's GetSkipCount supplies the
                // offset that PageBy uses below.
                pagedAndSortedResultRequestDto.MaxResultCount = input.PageSize;
                pagedAndSortedResultRequestDto.SkipCount = input.GetSkipCount();
                var vipCardsQueryable = await _vipCardsRepository.GetQueryableAsync();
                var vipCardGroupsQueryable = await _vipCardGroupsRepository.GetQueryableAsync();
                // The inner join drops any card whose GroupId matches no group, so such cards
                // appear in neither the total nor the page. The status filter applies only when
                // Status is non-null, the group filter is skipped for null or Guid.Empty, and the
                // keyword filter is skipped for a null or empty string.
                var query = vipCardsQueryable.Join(vipCardGroupsQueryable, vipCards => vipCards.GroupId, vipCardGroup => vipCardGroup.Id, (vipCards, vipCardGroup) => new { vipCards, vipCardGroup }).Where(x => x.vipCards.SportId == input.SportId).Select(x => new
                {
                    VipCard = x.vipCards,
                    Group = x.vipCardGroup,
                })
                .WhereIf(input.Status != null, x => x.VipCard.Status == input.Status)
                .WhereIf(input.GroupId is not null && input.GroupId != Guid.Empty, x => x.VipCard.GroupId == input.GroupId)
                .WhereIf(!string.IsNullOrEmpty(input.Keyword), s => s.VipCard.Title.Contains(input.Keyword))
                .OrderByDescending(x => x.VipCard.Sort);

                // The count runs on the filtered query before paging, so the total covers all
                // matches. The query runs twice, once for the count and once for the page.
                var count = query.Count();
                // Only the listed fields are projected, so values such as Sort, Status and Code
                // are used for filtering or ordering but not returned.
                var data = query.PageBy(pagedAndSortedResultRequestDto)
                       .Select(x => new VipCardsPageResponseDto()
                       {
                           Title = x.VipCard.Title,
                           Id = x.VipCard.Id,
                           IsDefault = x.VipCard.IsDefault,
                           ICO = x.VipCard.ICO,
                           MarketPrice = x.VipCard.MarketPrice,
                           Price = x.VipCard.Price,
                           Synopsis = x.VipCard.Synopsis,
                           Group = new VipCardsPageResponseDtoGroup()
                           {
                               Id = x.Group.Id,
                               Title = x.Group.Title,
                           }
                       }).ToList();

                pagedResultDto = new PagedResultDto<VipCardsPageResponseDto>(count, data);
                return pagedResultDto;
            }
            catch (Exception ex)
            {
                // Any failure while building or running the query reaches the caller as a
                // UserFriendlyException that carries only the original message.
                throw new UserFriendlyException(ex.Message);
            }
        }

        public virtual async Task<VipCardsCreateResponseDto> InsertAsync(VipCardsCreateDto input)
        {
            var responseDto = new VipCardsCreateResponseDto();

            // The tenant comes from the ambient CurrentTenant, not from the input. All other
            // values are passed through unchanged in the order the manager expects.
            var card = await _vipCardsManager.CreateAsync(
                CurrentTenant.Id,
                input.GroupId,
                input.Title,
                input.Code,
                input.ICO,
                input.Synopsis,
                input.IsDefault,
                input.BackGroundColor,
                input.BackGroundImage,
                input.MarketPrice,
                input.Price,
                input.RightsConfig,
                input.Sort,
                input.Level,
                input.Categroy,
                input.Status,
                input.LimitBuyCount
                );
            // Passing true saves changes immediately, so values set by the database are already on
            // the entity before it is mapped.
            card = await _vipCardsRepository.InsertAsync(card, true);
            responseDto = ObjectMapper.Map<VipCards, VipCardsCreateResponseDto>(card);
            return responseDto;
        }

        [UnitOfWork]
        public virtual async Task<VipCardsDto> SelectAsync(Guid id)
        {
            // An id that matches no card yields null here, which is turned into
            // DataNotExistsErrorException("VipCard") instead of a null result.
            var vipCard = await _vipCardsRepository.FirstOrDefaultAsync(x => x.Id == id);
            if (vipCard is null)
            {
                throw new DataNotExistsErrorException("VipCard");
            }
            return ObjectMapper.Map<VipCards, VipCardsDto>(vipCard);
        }
    }
}
