using System;
using System.Threading.Tasks;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.SportAnalyse.Enum;
using Volo.Abp.Domain.Services;

namespace QuaviNia.XTime.SportAnalyse.Sport.Manager
{
    /// <summary>
    /// Builds and changes section configs.
    /// </summary>
    public class SectionConfigsManager : DomainService
    {
        /// <summary>
        /// A new, active (Status = Yes) config of the section, play type and company, with its config and test result JSON.
        /// </summary>
        public virtual Task<SectionConfigs> CreateAsync(Guid? tenantId, Guid sectionId, PlayType type, Guid companyId, string config, string testResult)
        {
            return Task.FromResult(new SectionConfigs(Guid.NewGuid())
            {
                TenantId = tenantId,
                SectionId = sectionId,
                Type = type,
                CompanyId = companyId,
                Config = config,
                TestResult = testResult,
                Status = EntityStatus.Yes
            });
        }

        /// <summary>
        /// Replaces the config (JSON of SectionConfigsConfig).
        /// </summary>
        public virtual Task<SectionConfigs> UpdateAsync(SectionConfigs model, string config)
        {
            model.Config = config;
            return Task.FromResult(model);
        }
    }
}
