/*
 * Keeps a season-rounds repository for the public service, but exposes no operations of its own
 * yet.
 */
namespace QuaviNia.XTime.SportAnalyse.Sport
{
    public class SectionSeasonRoundsAppService: SportAnalyseAppService, ISectionSeasonRoundsAppService
    {
		private readonly ISectionSeasonRoundsRepository _repository;

		public SectionSeasonRoundsAppService(ISectionSeasonRoundsRepository repository)
			:base()
		{
			_repository = repository;
		}


    }
}
