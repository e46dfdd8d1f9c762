/*
 * Maps sports, sections, VIP card groups and cards to the public DTOs imported from the
 * Public.Dtos namespaces. If the configuration is validated, each entity property must be mapped.
 */
using AutoMapper;
using QuaviNia.XTime.SportAnalyse.Sport;
using QuaviNia.XTime.SportAnalyse.Sport.Public.Dtos;
using QuaviNia.XTime.SportAnalyse.VipCard;
using QuaviNia.XTime.SportAnalyse.VipCard.Public.Dtos;

namespace QuaviNia.XTime.SportAnalyse;

public class SportAnalysePublicApplicationAutoMapperProfile : Profile
{
    public SportAnalysePublicApplicationAutoMapperProfile()
    {
        CreateMap<Sports, SportsPageResponseDto>(MemberList.Source);

        CreateMap<Sections, SectionsPageResponseDto>(MemberList.Source);

        CreateMap<VipCardGroups, VipCardListResponseDto>(MemberList.Source);

        CreateMap<VipCards, VipCardListResponseDtoVipCards>(MemberList.Source);

    }
}
