/*
 * Holds an injected regions repository for this application service; the class defines no
 * operations of its own and only stores the dependency once constructed.
 */
using Volo.Abp.Identity;
using QuaviNia.XTime.Helper;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.SportAnalyse.Sport.Admin.Dtos;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    public class RegionsAppService : SportAnalyseAppService, IRegionsAppService
    {
        private readonly IRegionsRepository _regionsRepository;


        /// <summary>
        /// The repository arrives through constructor injection and is kept in a read-only field.
        /// </summary>
        public RegionsAppService(IRegionsRepository regionsRepository)
        {
            _regionsRepository = regionsRepository;
        }
    }
}
