/*
 * Application service for team homes that holds an injected team homes repository and defines no
 * operations of its own.
 */
using QuaviNia.XTime.SportAnalyse.Sport.App.Dtos;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    public class TeamHomesAppService : SportAnalyseAppService, ITeamHomesAppService
    {
        private readonly ITeamHomesRepository _repository;
        public TeamHomesAppService(ITeamHomesRepository repository)
        {
            _repository = repository;
        }
    }
}
