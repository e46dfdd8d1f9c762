using System;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.Helper;
using QuaviNia.XTime.SportAnalyse.Enum;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// The analysis config of a section, company and play type.
    /// </summary>
    public class SectionConfigs : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        protected SectionConfigs()
        {
        }

        /// <summary>
        /// A new row with the given id.
        /// </summary>
        public SectionConfigs(Guid id)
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
        /// The config: JSON of SectionConfigsConfig.
        /// </summary>
        public string Config { get; set; }

        /// <summary>
        /// The last test result (JSON).
        /// </summary>
        public string TestResult { get; set; }

        /// <summary>
        /// Whether the config is active.
        /// </summary>
        public EntityStatus Status { get; set; }

        /// <summary>
        /// Odds.
        /// </summary>
        public decimal Odds { get; set; }

        /// <summary>
        /// Score (比分).
        /// </summary>
        public string Bifen { get; set; }

        /// <summary>
        /// Lower probability bound.
        /// </summary>
        public decimal ProbabilitiesLower { get; set; }

        /// <summary>
        /// Upper probability bound.
        /// </summary>
        public decimal ProbabilitiesUpper { get; set; }

        /// <summary>
        /// The config read from the JSON in <see cref="Config"/>; default when it is empty.
        /// </summary>
        public T GetConfig<T>()
        {
            return JsonHelper.Deserialize<T>(Config);
        }

        /// <summary>
        /// The test result read from the JSON in <see cref="TestResult"/>; default when it is empty.
        /// </summary>
        public T GetTestResult<T>()
        {
            return JsonHelper.Deserialize<T>(TestResult);
        }
    }

    /// <summary>
    /// Repository of SectionConfigs.
    /// </summary>
    public interface ISectionConfigsRepository : IRepository<SectionConfigs, Guid>
    {
    }
}
