using System;
using QuaviNia.XTime.SportAnalyse.Enum;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// The multi-company analysis config of a section, company and play type.
    /// </summary>
    public class SectionConfigMulty : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        protected SectionConfigMulty()
        {
        }

        /// <summary>
        /// A new row with the given id.
        /// </summary>
        public SectionConfigMulty(Guid id)
            : base(id)
        {
        }

        /// <summary>
        /// The tenant (null: the host).
        /// </summary>
        public Guid? TenantId { get; set; }

        /// <summary>
        /// The section (Sections.Id).
        /// </summary>
        public Guid SectionId { get; set; }

        /// <summary>
        /// The company (Companies.Id).
        /// </summary>
        public Guid CompanyId { get; set; }

        /// <summary>
        /// The play type.
        /// </summary>
        public PlayType Type { get; set; }

        /// <summary>
        /// The config (JSON).
        /// </summary>
        public string Config { get; set; }
    }

    /// <summary>
    /// Repository of SectionConfigMulty.
    /// </summary>
    public interface ISectionConfigMultyRepository : IRepository<SectionConfigMulty, Guid>
    {
    }
}
