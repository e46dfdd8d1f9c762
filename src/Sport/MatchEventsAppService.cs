/*
 * Application service behind IMatchEventsAppService that holds an injected match-events repository
 * and defines no methods of its own.
 */
namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// 比赛事件表
    /// </summary>
    public class MatchEventsAppService : SportAnalyseAppService, IMatchEventsAppService
    {
        private readonly IMatchEventsRepository _repository;

        public MatchEventsAppService(IMatchEventsRepository repository)
        {
            _repository = repository;
        }
    }
}
