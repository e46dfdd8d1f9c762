/*
 * Application service for team infos that holds an injected team infos repository and defines no
 * operations of its own.
 */
using QuaviNia.XTime.SportAnalyse.Sport.App.Dtos;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    public class TeamInfosAppService : SportAnalyseAppService, ITeamInfosAppService
    {
        private readonly ITeamInfosRepository _repository;
        public TeamInfosAppService(ITeamInfosRepository repository)
        {
            _repository = repository;
        }
    }
}
