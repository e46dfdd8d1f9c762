/*
 * Keeps a seasons repository for the public service, but defines no operations of its own yet.
 */
namespace QuaviNia.XTime.SportAnalyse.Sport
{
    public class SectionSeasonsAppService: SportAnalyseAppService, ISectionSeasonsAppService
    {
		private readonly ISectionSeasonsRepository _repository;

		public SectionSeasonsAppService(ISectionSeasonsRepository repository)
			:base()
		{
			_repository = repository;
		}


    }
}
