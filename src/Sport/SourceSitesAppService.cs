/*
 * Source site service that implements ISourceSitesAppService without the admin class's Authorize
 * attribute. It stores only the injected repository and declares no members of its own.
 */
using Castle.Components.DictionaryAdapter;
using QuaviNia.XTime.SportAnalyse.Sport;
using QuaviNia.XTime.SportAnalyse.Sport.Admin.Dtos;

#pragma warning disable CS1591, CS1573, CS1587
namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// 资源站 - 应用服务
    /// </summary>
    public class SourceSitesAppService : SportAnalyseAppService, ISourceSitesAppService
    {
        private readonly ISourceSitesRepository _sourceSitesRepository;

        public SourceSitesAppService(
            ISourceSitesRepository sourceSitesRepository        )
        {
            _sourceSitesRepository = sourceSitesRepository;
        }

    }
}
