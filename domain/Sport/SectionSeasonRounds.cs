using System;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// A round of a season.
    /// </summary>
    public class SectionSeasonRounds : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        protected SectionSeasonRounds()
        {
        }

        /// <summary>
        /// A new row with the given id.
        /// </summary>
        public SectionSeasonRounds(Guid id)
            : base(id)
        {
        }

        /// <summary>
        /// The tenant (null: the host).
        /// </summary>
        public Guid? TenantId { get; set; }

        /// <summary>
        /// The season (SectionSeasons.Id).
        /// </summary>
        public Guid SeasonId { get; set; }

        /// <summary>
        /// The sub-section.
        /// </summary>
        public Guid? SubSectionId { get; set; }

        /// <summary>
        /// Name.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Code.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Sort order, highest first.
        /// </summary>
        public int Sort { get; set; }
    }

    /// <summary>
    /// Repository of SectionSeasonRounds.
    /// </summary>
    public interface ISectionSeasonRoundsRepository : IRepository<SectionSeasonRounds, Guid>
    {
    }
}
