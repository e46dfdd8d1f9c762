/*
 * Registers the AutoMapper maps for the admin side, turning domain entities for companies, source
 * sites, regions, sports, sections, VIP cards, matches, orders and statistics into admin DTOs.
 * Nearly every map uses MemberList.Source, so a configuration check would require each entity
 * property to reach the DTO. The Companies maps at the top differ. A few members are not copied by
 * name but built from entity accessors or a converted timestamp.
 */
using System;
using AutoMapper;
using QuaviNia.XTime.SportAnalyse.Order;
using QuaviNia.XTime.SportAnalyse.Order.Admin.Dtos;
using QuaviNia.XTime.SportAnalyse.Sport;
using QuaviNia.XTime.SportAnalyse.Sport.Admin.Dtos;
using QuaviNia.XTime.SportAnalyse.VipCard;
using QuaviNia.XTime.SportAnalyse.VipCard.Admin.Dtos;
using QuaviNia.XTime.SportAnalyse.VipCard.Config;

namespace QuaviNia.XTime.SportAnalyse;

public class SportAnalyseAdminApplicationAutoMapperProfile : Profile
{
    public SportAnalyseAdminApplicationAutoMapperProfile()
    {
        // This map uses MemberList.Source, but the next two use MemberList.Destination. For the
        // page DTO every Companies property must be mapped, while for CompaniesDto and
        // CompaniesCreateResponseDto every DTO property must receive a value. The module adds
        // these maps with validate: false, so neither rule is checked at startup.
        CreateMap<Companies, CompaniesPageResponseDto>(MemberList.Source);

        CreateMap<Companies, CompaniesDto>(MemberList.Destination);

        CreateMap<Companies, CompaniesCreateResponseDto>(MemberList.Destination);

        CreateMap<SourceSiteCompanies, SourceSiteCompaniesPageResponseDto>(MemberList.Source);

        CreateMap<SourceSiteCompanies, SourceSiteCompaniesCreateResponseDto>(MemberList.Source);

        CreateMap<SourceSiteCompanies, SourceSiteCompaniesDto>(MemberList.Source);

        CreateMap<Regions, RegionsPageResponseDto>(MemberList.Source);

        CreateMap<Sports, SportsPageResponseDto>(MemberList.Source);

        CreateMap<Sports, SportsCreateResponseDto>(MemberList.Source);

        CreateMap<Sports, SportsUpdateResponseDto>(MemberList.Source);

        CreateMap<Sports, SportsDto>(MemberList.Source);

        CreateMap<Sections, SectionsCreateResponseDto>(MemberList.Source);

        CreateMap<Sections, SectionsDto>(MemberList.Source);

        // Config and TestResult are not matched by name. They are filled from the entity's generic
        // accessors, typed as SectionConfigsConfig and SectionConfigsTestResponseDtoTypeResult.
        CreateMap<SectionConfigs, SectionConfigsDto>(MemberList.Source)
      .ForMember(x => x.Config, x => x.MapFrom(x => x.GetConfig<SectionConfigsConfig>()))
      .ForMember(x => x.TestResult, x => x.MapFrom(x => x.GetTestResult<SectionConfigsTestResponseDtoTypeResult>()));

        CreateMap<VipCards, VipCardsCreateResponseDto>(MemberList.Source);

        // RightsConfig comes from GetRightsConfig typed as VipCardConfigDto. The application
        // profile declares the same member rule for its VipCardsDto map.
        CreateMap<VipCards, VipCardsDto>(MemberList.Source)
      .ForMember(x => x.RightsConfig, x => x.MapFrom(x => x.GetRightsConfig<VipCardConfigDto>()));

        CreateMap<VipCardGroups, VipCardGroupsPageResponseDto>(MemberList.Source);

        CreateMap<Matches, OrdersDtoMatches>(MemberList.Source);

        CreateMap<Matches, OrdersPageResponseDtoMatches>(MemberList.Source);

        CreateMap<MatchSummaryDatas, MatchSummaryDatasUpdateResponseDto>(MemberList.Source);

        // The entity's StartDate holds Unix seconds and becomes the server's local time written as
        // yyyyMMddHHmm. For example, 0 on a UTC+8 server maps to 197001010800, so the text depends
        // on the host time zone.
        CreateMap<Matches, MatchesDto>(MemberList.Source)
      .ForMember(x => x.StartDate, x => x.MapFrom(x => DateTimeOffset.FromUnixTimeSeconds(x.StartDate).LocalDateTime.ToString("yyyyMMddHHmm")));
        CreateMap<MatchDatas, MatchDatasDto>(MemberList.Source);

        CreateMap<MatchSummaryDataMulty, MatchSummaryDataMultyUpdateResponseDto>(MemberList.Source);

        CreateMap<SectionSeasonRounds, SectionSeasonRoundsPageResponseDto>(MemberList.Source);
        CreateMap<SectionSeasonRounds, SectionSeasonRoundsCreateResponseDto>(MemberList.Source);
        CreateMap<SectionSeasonRounds, SectionSeasonRoundsDto>(MemberList.Source);

        CreateMap<SectionSeasonTeams, SectionSeasonTeamsCreateResponseDto>(MemberList.Source);

        CreateMap<Orders, OrdersDto>(MemberList.Source);
        CreateMap<Orders, OrdersPageResponseDto>(MemberList.Source);

        CreateMap<SectionConfigMulty, SectionConfigMultyDto>(MemberList.Source);

        CreateMap<SectionProbabilityStatistics, SectionProbabilityStatisticsCreateRequestDto>(MemberList.Source);

        CreateMap<SourceSites, SourceSitesPageResponseDto>(MemberList.Source);
        CreateMap<SourceSites, SourceSitesCreateResponseDto>(MemberList.Source);
        CreateMap<SourceSites, SourceSitesDto>(MemberList.Source);
    }
}
