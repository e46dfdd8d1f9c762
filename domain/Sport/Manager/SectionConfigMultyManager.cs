using System;
using System.Threading.Tasks;
using QuaviNia.XTime.SportAnalyse.Enum;
using Volo.Abp.Domain.Services;

namespace QuaviNia.XTime.SportAnalyse.Sport.Manager
{
    /// <summary>
    /// Builds and changes multi-company section configs.
    /// </summary>
    public class SectionConfigMultyManager : DomainService
    {
        /// <summary>
        /// A new config (JSON) of the section, play type and company.
        /// </summary>
        public virtual Task<SectionConfigMulty> CreateAsync(Guid? tenantId, Guid sectionId, PlayType type, Guid companyId, string config)
        {
            return Task.FromResult(new SectionConfigMulty(Guid.NewGuid())
            {
                TenantId = tenantId,
                SectionId = sectionId,
                Type = type,
                CompanyId = companyId,
                Config = config
            });
        }

        /// <summary>
        /// Replaces the config (JSON).
        /// </summary>
        public virtual Task<SectionConfigMulty> UpdateAsync(SectionConfigMulty model, string config)
        {
            model.Config = config;
            return Task.FromResult(model);
        }
    }
}
