/*
 * A public companies application service that receives a companies repository through its
 * constructor and declares no operations of its own.
 */
using Volo.Abp.Application.Dtos;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// 企业应用服务接口实现
    /// </summary>
    #region CompaniesAppService
    public class CompaniesAppService : SportAnalyseAppService, ICompaniesAppService
    {
        private readonly ICompaniesRepository _companiesRepository;

        #region snippet_ctor
        public CompaniesAppService(ICompaniesRepository companiesRepository)
        {
            _companiesRepository = companiesRepository;
        }
        #endregion
    }
    #endregion
}
