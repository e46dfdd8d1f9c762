/*
 * Holds the section-configuration repository for the admin-side configuration service; the class
 * declares no operations of its own beyond the constructor.
 */
using Microsoft.AspNetCore.Authorization;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.SportAnalyse.Sport.Admin.Dtos;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// 球赛分段配置应用服务
    /// </summary>
    public class SectionConfigsAppService : SportAnalyseAppService, ISectionConfigsAppService
    {
        private readonly ISectionConfigsRepository _repository;

        public SectionConfigsAppService(ISectionConfigsRepository repository)
        {
            _repository = repository;
        }
    }
}
