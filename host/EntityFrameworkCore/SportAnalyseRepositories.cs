using System;
using QuaviNia.XTime.Site.Application;
using QuaviNia.XTime.SportAnalyse.Order;
using QuaviNia.XTime.SportAnalyse.Sport;
using QuaviNia.XTime.SportAnalyse.VipCard;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace QuaviNia.XTime.SportAnalyse.EntityFrameworkCore;

/// <summary>
/// <see cref="ICollectMatchesRepository"/> over EF Core.
/// </summary>
public class EfCoreCollectMatchesRepository : EfCoreRepository<SportAnalyseDbContext, CollectMatches, Guid>, ICollectMatchesRepository
{
    public EfCoreCollectMatchesRepository(SportAnalyseDbContext dbContext)
        : base(dbContext)
    {
    }
}

/// <summary>
/// <see cref="ICompaniesRepository"/> over EF Core.
/// </summary>
public class EfCoreCompaniesRepository : EfCoreRepository<SportAnalyseDbContext, Companies, Guid>, ICompaniesRepository
{
    public EfCoreCompaniesRepository(SportAnalyseDbContext dbContext)
        : base(dbContext)
    {
    }
}

/// <summary>
/// <see cref="IMatchDatasRepository"/> over EF Core.
/// </summary>
public class EfCoreMatchDatasRepository : EfCoreRepository<SportAnalyseDbContext, MatchDatas, Guid>, IMatchDatasRepository
{
    public EfCoreMatchDatasRepository(SportAnalyseDbContext dbContext)
        : base(dbContext)
    {
    }
}

/// <summary>
/// <see cref="IMatchEventsRepository"/> over EF Core.
/// </summary>
public class EfCoreMatchEventsRepository : EfCoreRepository<SportAnalyseDbContext, MatchEvents, Guid>, IMatchEventsRepository
{
    public EfCoreMatchEventsRepository(SportAnalyseDbContext dbContext)
        : base(dbContext)
    {
    }
}

/// <summary>
/// <see cref="IMatchSummaryDataMultyRepository"/> over EF Core.
/// </summary>
public class EfCoreMatchSummaryDataMultyRepository : EfCoreRepository<SportAnalyseDbContext, MatchSummaryDataMulty, Guid>, IMatchSummaryDataMultyRepository
{
    public EfCoreMatchSummaryDataMultyRepository(SportAnalyseDbContext dbContext)
        : base(dbContext)
    {
    }
}

/// <summary>
/// <see cref="IMatchSummaryDatasRepository"/> over EF Core.
/// </summary>
public class EfCoreMatchSummaryDatasRepository : EfCoreRepository<SportAnalyseDbContext, MatchSummaryDatas, Guid>, IMatchSummaryDatasRepository
{
    public EfCoreMatchSummaryDatasRepository(SportAnalyseDbContext dbContext)
        : base(dbContext)
    {
    }
}

/// <summary>
/// <see cref="IMatchesRepository"/> over EF Core.
/// </summary>
public class EfCoreMatchesRepository : EfCoreRepository<SportAnalyseDbContext, Matches, Guid>, IMatchesRepository
{
    public EfCoreMatchesRepository(SportAnalyseDbContext dbContext)
        : base(dbContext)
    {
    }
}

/// <summary>
/// <see cref="IRegionsRepository"/> over EF Core.
/// </summary>
public class EfCoreRegionsRepository : EfCoreRepository<SportAnalyseDbContext, Regions, Guid>, IRegionsRepository
{
    public EfCoreRegionsRepository(SportAnalyseDbContext dbContext)
        : base(dbContext)
    {
    }
}

/// <summary>
/// <see cref="ISectionConfigMultyRepository"/> over EF Core.
/// </summary>
public class EfCoreSectionConfigMultyRepository : EfCoreRepository<SportAnalyseDbContext, SectionConfigMulty, Guid>, ISectionConfigMultyRepository
{
    public EfCoreSectionConfigMultyRepository(SportAnalyseDbContext dbContext)
        : base(dbContext)
    {
    }
}

/// <summary>
/// <see cref="ISectionConfigsRepository"/> over EF Core.
/// </summary>
public class EfCoreSectionConfigsRepository : EfCoreRepository<SportAnalyseDbContext, SectionConfigs, Guid>, ISectionConfigsRepository
{
    public EfCoreSectionConfigsRepository(SportAnalyseDbContext dbContext)
        : base(dbContext)
    {
    }
}

/// <summary>
/// <see cref="ISectionProbabilityStatisticsRepository"/> over EF Core.
/// </summary>
public class EfCoreSectionProbabilityStatisticsRepository : EfCoreRepository<SportAnalyseDbContext, SectionProbabilityStatistics, Guid>, ISectionProbabilityStatisticsRepository
{
    public EfCoreSectionProbabilityStatisticsRepository(SportAnalyseDbContext dbContext)
        : base(dbContext)
    {
    }
}

/// <summary>
/// <see cref="ISectionSeasonRoundsRepository"/> over EF Core.
/// </summary>
public class EfCoreSectionSeasonRoundsRepository : EfCoreRepository<SportAnalyseDbContext, SectionSeasonRounds, Guid>, ISectionSeasonRoundsRepository
{
    public EfCoreSectionSeasonRoundsRepository(SportAnalyseDbContext dbContext)
        : base(dbContext)
    {
    }
}

/// <summary>
/// <see cref="ISectionSeasonsRepository"/> over EF Core.
/// </summary>
public class EfCoreSectionSeasonsRepository : EfCoreRepository<SportAnalyseDbContext, SectionSeasons, Guid>, ISectionSeasonsRepository
{
    public EfCoreSectionSeasonsRepository(SportAnalyseDbContext dbContext)
        : base(dbContext)
    {
    }
}

/// <summary>
/// <see cref="ISectionsRepository"/> over EF Core.
/// </summary>
public class EfCoreSectionsRepository : EfCoreRepository<SportAnalyseDbContext, Sections, Guid>, ISectionsRepository
{
    public EfCoreSectionsRepository(SportAnalyseDbContext dbContext)
        : base(dbContext)
    {
    }
}

/// <summary>
/// <see cref="ISourceSitesRepository"/> over EF Core.
/// </summary>
public class EfCoreSourceSitesRepository : EfCoreRepository<SportAnalyseDbContext, SourceSites, Guid>, ISourceSitesRepository
{
    public EfCoreSourceSitesRepository(SportAnalyseDbContext dbContext)
        : base(dbContext)
    {
    }
}

/// <summary>
/// <see cref="ISportsRepository"/> over EF Core.
/// </summary>
public class EfCoreSportsRepository : EfCoreRepository<SportAnalyseDbContext, Sports, Guid>, ISportsRepository
{
    public EfCoreSportsRepository(SportAnalyseDbContext dbContext)
        : base(dbContext)
    {
    }
}

/// <summary>
/// <see cref="ITeamHomesRepository"/> over EF Core.
/// </summary>
public class EfCoreTeamHomesRepository : EfCoreRepository<SportAnalyseDbContext, TeamHomes, Guid>, ITeamHomesRepository
{
    public EfCoreTeamHomesRepository(SportAnalyseDbContext dbContext)
        : base(dbContext)
    {
    }
}

/// <summary>
/// <see cref="ITeamInfosRepository"/> over EF Core.
/// </summary>
public class EfCoreTeamInfosRepository : EfCoreRepository<SportAnalyseDbContext, TeamInfos, Guid>, ITeamInfosRepository
{
    public EfCoreTeamInfosRepository(SportAnalyseDbContext dbContext)
        : base(dbContext)
    {
    }
}

/// <summary>
/// <see cref="ITeamsRepository"/> over EF Core.
/// </summary>
public class EfCoreTeamsRepository : EfCoreRepository<SportAnalyseDbContext, Teams, Guid>, ITeamsRepository
{
    public EfCoreTeamsRepository(SportAnalyseDbContext dbContext)
        : base(dbContext)
    {
    }
}

/// <summary>
/// <see cref="IOrderPaymentsRepository"/> over EF Core.
/// </summary>
public class EfCoreOrderPaymentsRepository : EfCoreRepository<SportAnalyseDbContext, OrderPayments, Guid>, IOrderPaymentsRepository
{
    public EfCoreOrderPaymentsRepository(SportAnalyseDbContext dbContext)
        : base(dbContext)
    {
    }
}

/// <summary>
/// <see cref="IOrdersRepository"/> over EF Core.
/// </summary>
public class EfCoreOrdersRepository : EfCoreRepository<SportAnalyseDbContext, Orders, Guid>, IOrdersRepository
{
    public EfCoreOrdersRepository(SportAnalyseDbContext dbContext)
        : base(dbContext)
    {
    }
}

/// <summary>
/// <see cref="IMysteryCodesRepository"/> over EF Core.
/// </summary>
public class EfCoreMysteryCodesRepository : EfCoreRepository<SportAnalyseDbContext, MysteryCodes, Guid>, IMysteryCodesRepository
{
    public EfCoreMysteryCodesRepository(SportAnalyseDbContext dbContext)
        : base(dbContext)
    {
    }
}

/// <summary>
/// <see cref="IUserVipCardsRepository"/> over EF Core.
/// </summary>
public class EfCoreUserVipCardsRepository : EfCoreRepository<SportAnalyseDbContext, UserVipCards, Guid>, IUserVipCardsRepository
{
    public EfCoreUserVipCardsRepository(SportAnalyseDbContext dbContext)
        : base(dbContext)
    {
    }
}

/// <summary>
/// <see cref="IUserVipMatchesRepository"/> over EF Core.
/// </summary>
public class EfCoreUserVipMatchesRepository : EfCoreRepository<SportAnalyseDbContext, UserVipMatches, Guid>, IUserVipMatchesRepository
{
    public EfCoreUserVipMatchesRepository(SportAnalyseDbContext dbContext)
        : base(dbContext)
    {
    }
}

/// <summary>
/// <see cref="IVipCardGroupsRepository"/> over EF Core.
/// </summary>
public class EfCoreVipCardGroupsRepository : EfCoreRepository<SportAnalyseDbContext, VipCardGroups, Guid>, IVipCardGroupsRepository
{
    public EfCoreVipCardGroupsRepository(SportAnalyseDbContext dbContext)
        : base(dbContext)
    {
    }
}

/// <summary>
/// <see cref="IVipCardsRepository"/> over EF Core.
/// </summary>
public class EfCoreVipCardsRepository : EfCoreRepository<SportAnalyseDbContext, VipCards, Guid>, IVipCardsRepository
{
    public EfCoreVipCardsRepository(SportAnalyseDbContext dbContext)
        : base(dbContext)
    {
    }
}

/// <summary>
/// <see cref="IPaymentsRepository"/> (the Site module's payment settings) over EF Core.
/// </summary>
public class EfCorePaymentsRepository : EfCoreRepository<SportAnalyseDbContext, Payments, Guid>, IPaymentsRepository
{
    public EfCorePaymentsRepository(SportAnalyseDbContext dbContext)
        : base(dbContext)
    {
    }
}
