using System;
using QuaviNia.XTime.SportAnalyse.Enum;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// The summary of a match for one play type.
    /// </summary>
    public class MatchSummaryDatas : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        /// <summary>
        /// A new row with a new id (also used by EF and AutoMapper).
        /// </summary>
        public MatchSummaryDatas()
            : base(Guid.NewGuid())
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

        /// <summary>
        /// Last hit.
        /// </summary>
        public string LastHit { get; set; }

        /// <summary>
        /// After-section value.
        /// </summary>
        public string AfterSection { get; set; }
    }

    /// <summary>
    /// Repository of MatchSummaryDatas.
    /// </summary>
    public interface IMatchSummaryDatasRepository : IRepository<MatchSummaryDatas, Guid>
    {
    }
}
