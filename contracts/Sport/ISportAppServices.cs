using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// Followed matches of the signed-in user.
    /// </summary>
    public interface ICollectMatchesAppService : IApplicationService
    {
    }

    /// <summary>
    /// Staff-facing companies service.
    /// </summary>
    public interface ICompaniesAdminAppService : IApplicationService
    {
    }

    /// <summary>
    /// Member-facing companies service.
    /// </summary>
    public interface ICompaniesAppService : IApplicationService
    {
    }

    /// <summary>
    /// Staff-facing match events service.
    /// </summary>
    public interface IMatchEventsAdminAppService : IApplicationService
    {
    }

    /// <summary>
    /// Member-facing match events service.
    /// </summary>
    public interface IMatchEventsAppService : IApplicationService
    {
    }

    /// <summary>
    /// Public match events service.
    /// </summary>
    public interface IMatchEventsPublicAppService : IApplicationService
    {
    }

    /// <summary>
    /// Multi-source match summary data.
    /// </summary>
    public interface IMatchSummaryDataMultyAppService : IApplicationService
    {
    }

    /// <summary>
    /// Staff-facing matches service.
    /// </summary>
    public interface IMatchesAdminAppService : IApplicationService
    {
    }

    /// <summary>
    /// Member-facing matches service.
    /// </summary>
    public interface IMatchesAppService : IApplicationService
    {
    }

    /// <summary>
    /// Public matches service.
    /// </summary>
    public interface IMatchesPublicAppService : IApplicationService
    {
    }

    /// <summary>
    /// Regions service.
    /// </summary>
    public interface IRegionsAppService : IApplicationService
    {
    }

    /// <summary>
    /// Staff-facing multi-company section configs service.
    /// </summary>
    public interface ISectionConfigMultyAdminAppService : IApplicationService
    {
    }

    /// <summary>
    /// Staff-facing section configs service (save and back-test).
    /// </summary>
    public interface ISectionConfigsAdminAppService : IApplicationService
    {
    }

    /// <summary>
    /// Member-facing section configs service.
    /// </summary>
    public interface ISectionConfigsAppService : IApplicationService
    {
    }

    /// <summary>
    /// Public section configs service.
    /// </summary>
    public interface ISectionConfigsPublicAppService : IApplicationService
    {
    }

    /// <summary>
    /// Staff-facing section probability statistics service.
    /// </summary>
    public interface ISectionProbabilityStatisticsAdminAppService : IApplicationService
    {
    }

    /// <summary>
    /// Member-facing section probability statistics service.
    /// </summary>
    public interface ISectionProbabilityStatisticsAppService : IApplicationService
    {
    }

    /// <summary>
    /// Staff-facing season rounds service.
    /// </summary>
    public interface ISectionSeasonRoundsAdminAppService : IApplicationService
    {
    }

    /// <summary>
    /// Season rounds service (implemented by two classes, so it declares nothing).
    /// </summary>
    public interface ISectionSeasonRoundsAppService : IApplicationService
    {
    }

    /// <summary>
    /// Seasons service.
    /// </summary>
    public interface ISectionSeasonsAppService : IApplicationService
    {
    }

    /// <summary>
    /// Staff-facing sections (leagues) service.
    /// </summary>
    public interface ISectionsAdminAppService : IApplicationService
    {
    }

    /// <summary>
    /// Member-facing sections (leagues) service.
    /// </summary>
    public interface ISectionsAppService : IApplicationService
    {
    }

    /// <summary>
    /// Source sites service (implemented by two classes, so it declares nothing).
    /// </summary>
    public interface ISourceSitesAppService : IApplicationService
    {
    }

    /// <summary>
    /// Member-facing sports service.
    /// </summary>
    public interface ISportsAppService : IApplicationService
    {
    }

    /// <summary>
    /// Public sports service.
    /// </summary>
    public interface ISportsPublicAppService : IApplicationService
    {
    }

    /// <summary>
    /// Team homes service.
    /// </summary>
    public interface ITeamHomesAppService : IApplicationService
    {
    }

    /// <summary>
    /// Team infos service.
    /// </summary>
    public interface ITeamInfosAppService : IApplicationService
    {
    }

    /// <summary>
    /// Teams service.
    /// </summary>
    public interface ITeamsAppService : IApplicationService
    {
    }
}
