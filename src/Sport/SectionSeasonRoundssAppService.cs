/*
 * Application service that receives a section season rounds repository through its constructor and
 * stores it in a read-only field.
 */
namespace QuaviNia.XTime.SportAnalyse.Sport
{
    public class SectionSeasonRoundssAppService : SportAnalyseAppService, ISectionSeasonRoundsAppService
    {
        private readonly ISectionSeasonRoundsRepository _repository;

        public SectionSeasonRoundssAppService(ISectionSeasonRoundsRepository repository)
        {

            _repository = repository;

        }
    }
}
