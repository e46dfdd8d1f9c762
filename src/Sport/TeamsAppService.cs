/*
 * Application service for teams that keeps an injected teams repository and defines no operations
 * of its own yet.
 */
using QuaviNia.XTime.SportAnalyse.Sport.App.Dtos;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    public class TeamsAppService : SportAnalyseAppService, ITeamsAppService
    {
        private readonly ITeamsRepository _teamsRepository;
        public TeamsAppService(ITeamsRepository teamsRepository
          )
        {
            _teamsRepository = teamsRepository;
        }
    }
}
