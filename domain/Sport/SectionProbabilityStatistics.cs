using System;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// Hit counts and rates of a section per play type.
    /// </summary>
    public class SectionProbabilityStatistics : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        protected SectionProbabilityStatistics()
        {
        }

        /// <summary>
        /// A new row with the given id.
        /// </summary>
        public SectionProbabilityStatistics(Guid id)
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
        /// Matches counted.
        /// </summary>
        public int TotalCount { get; set; }

        /// <summary>
        /// Hits of play type 1.
        /// </summary>
        public int PlayType1RightCount { get; set; }

        /// <summary>
        /// Tries of play type 1.
        /// </summary>
        public int PlayType1Count { get; set; }

        /// <summary>
        /// Hits of play type 2.
        /// </summary>
        public int PlayType2RightCount { get; set; }

        /// <summary>
        /// Tries of play type 2.
        /// </summary>
        public int PlayType2Count { get; set; }

        /// <summary>
        /// Hits of play type 3.
        /// </summary>
        public int PlayType3RightCount { get; set; }

        /// <summary>
        /// Tries of play type 3.
        /// </summary>
        public int PlayType3Count { get; set; }

        /// <summary>
        /// Hit rate of play type 1 (0 to 1).
        /// </summary>
        public decimal PlayType1Probability { get; set; }

        /// <summary>
        /// Hit rate of play type 2 (0 to 1).
        /// </summary>
        public decimal PlayType2Probability { get; set; }

        /// <summary>
        /// Hit rate of play type 3 (0 to 1).
        /// </summary>
        public decimal WinOrLoseScoreProbability { get; set; }
    }

    /// <summary>
    /// Repository of SectionProbabilityStatistics.
    /// </summary>
    public interface ISectionProbabilityStatisticsRepository : IRepository<SectionProbabilityStatistics, Guid>
    {
    }
}
