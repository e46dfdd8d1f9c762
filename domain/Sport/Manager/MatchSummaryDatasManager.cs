using Volo.Abp.Domain.Services;

namespace QuaviNia.XTime.SportAnalyse.Sport.Manager
{
    /// <summary>
    /// The manager of match summaries (injected; no method is called).
    /// </summary>
    public class MatchSummaryDatasManager : DomainService
    {
    }
}
