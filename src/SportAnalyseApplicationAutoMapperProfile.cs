/*
 * Holds the AutoMapper maps for the user-facing application services, in both directions. Entities
 * map to DTOs for reads, and create or update DTOs map back onto entities for VIP matches,
 * collected matches, team data and order payments. Maps written without a MemberList argument use
 * AutoMapper's default, which checks destination members.
 */
using AutoMapper;
using QuaviNia.XTime.SportAnalyse.Order;
using QuaviNia.XTime.SportAnalyse.Order.App.Dtos;
using QuaviNia.XTime.SportAnalyse.Order.Dtos;
using QuaviNia.XTime.SportAnalyse.Sport;
using QuaviNia.XTime.SportAnalyse.Sport.App.Dtos;
using QuaviNia.XTime.SportAnalyse.Sport.Dtos;
using QuaviNia.XTime.SportAnalyse.User.App.Dtos;
using QuaviNia.XTime.SportAnalyse.VipCard;
using QuaviNia.XTime.SportAnalyse.VipCard.App.Dtos;
using QuaviNia.XTime.SportAnalyse.VipCard.Config;
using QuaviNia.XTime.SportAnalyse.VipCard.Dtos;
using Volo.Abp.Identity;

namespace QuaviNia.XTime.SportAnalyse;

public class SportAnalyseApplicationAutoMapperProfile : Profile
{
    public SportAnalyseApplicationAutoMapperProfile()
    {
        CreateMap<Sports, SportsPageResponseDto>(MemberList.Source);

        CreateMap<Sections, SectionsPageResponseDto>(MemberList.Source);

        CreateMap<VipCardGroups, VipCardListResponseDto>(MemberList.Source);

        CreateMap<VipCards, VipCardListResponseDtoVipCards>(MemberList.Source);

        CreateMap<Orders, OrdersCreateResponseDto>(MemberList.Source);

        CreateMap<VipCards, VipCardsDto>(MemberList.Source)
            .ForMember(x => x.RightsConfig, x => x.MapFrom(x => x.GetRightsConfig<VipCardConfigDto>()));

        // Maps from the already mapped VipCardsDto, so a card can reach the list DTO with
        // RightsConfig already resolved by the map above.
        CreateMap<VipCardsDto, VipCardListResponseDtoVipCards>(MemberList.Source);

        CreateMap<MatchSummaryDatasUpdateDto, MatchSummaryDatas>(MemberList.Source);

        CreateMap<UserVipMatches, UserVipMatchesDto>();
        // These DTO-to-entity maps serve CrudAppService, which turns the create DTO into a new
        // entity and applies the update DTO to an existing one. With MemberList.Source, every DTO
        // property needs an entity member.
        CreateMap<UserVipMatchesCreateDto, UserVipMatches>(MemberList.Source);

        CreateMap<UserVipMatchesUpdateDto, UserVipMatches>(MemberList.Source);

        CreateMap<Orders, OrdersDto>(MemberList.Source);

        CreateMap<IdentityUser, UsersDto>(MemberList.Source);

        CreateMap<Matches, OrdersPageResponseDtoMatches>(MemberList.Source);

        CreateMap<Matches, OrdersDtoMatches>(MemberList.Source);

        CreateMap<CollectMatches, CollectMatchesDto>();
        CreateMap<CollectMatchesCreateRequestDto, CollectMatches>(MemberList.Source);

        CreateMap<CollectMatchesUpdateDto, CollectMatches>(MemberList.Source);

        CreateMap<TeamInfos, TeamInfosDto>();
        CreateMap<TeamInfosCreateDto, TeamInfos>(MemberList.Source);

        CreateMap<TeamInfosUpdateDto, TeamInfos>(MemberList.Source);

        CreateMap<TeamHomes, TeamHomesDto>();
        CreateMap<TeamHomesCreateDto, TeamHomes>(MemberList.Source);

        CreateMap<TeamHomesUpdateDto, TeamHomes>(MemberList.Source);

        CreateMap<VipCardGroups, VipCardsCagoryResponseDto>(MemberList.Source);

        CreateMap<Orders, OrdersVipCardCategoryPageResponseDto>(MemberList.Source);

        // A self-map. UserVipCardsAppService.GetPageAsync already projects its query into this DTO
        // and then passes the list through ObjectMapper, which needs this entry to exist.
        CreateMap<UserVipCardsPageResponseDto, UserVipCardsPageResponseDto>();

        CreateMap<OrderPayments, OrderPaymentsDto>();
        CreateMap<OrderPaymentsCreateDto, OrderPayments>(MemberList.Source);
        CreateMap<OrderPaymentsUpdateDto, OrderPayments>(MemberList.Source);
    }
}
