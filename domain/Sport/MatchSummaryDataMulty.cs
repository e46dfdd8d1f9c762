using System;
using QuaviNia.XTime.SportAnalyse.Enum;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// The multi-company summary of a match for one play type.
    /// </summary>
    public class MatchSummaryDataMulty : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        protected MatchSummaryDataMulty()
        {
        }

        /// <summary>
        /// The tenant (null: the host).
        /// </summary>
        public Guid? TenantId { get; set; }

        /// <summary>
        /// The match (Matches.Id).
        /// </summary>
        public Guid MatchId { get; set; }

        /// <summary>
        /// The section (Sections.Id).
        /// </summary>
        public Guid SectionId { get; set; }

        /// <summary>
        /// The play type.
        /// </summary>
        public PlayType Type { get; set; }

        /// <summary>
        /// The data (JSON of PlayType5DataDto).
        /// </summary>
        public string Data { get; set; }

        /// <summary>
        /// Confidence index.
        /// </summary>
        public int ConfidenceIndex { get; set; }

        /// <summary>
        /// Result.
        /// </summary>
        public string Result { get; set; }

        /// <summary>
        /// When the summary was made.
        /// </summary>
        public DateTime CreateDate { get; set; }
    }

    /// <summary>
    /// Repository of MatchSummaryDataMulty.
    /// </summary>
    public interface IMatchSummaryDataMultyRepository : IRepository<MatchSummaryDataMulty, Guid>
    {
    }
}
