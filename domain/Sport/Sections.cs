using System;
using QuaviNia.XTime.Enum;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// A section: a league/column, or a match row of the probability pages.
    /// </summary>
    public class Sections : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        protected Sections()
        {
        }

        /// <summary>
        /// A new row with the given id.
        /// </summary>
        public Sections(Guid id)
            : base(id)
        {
        }

        /// <summary>
        /// The tenant (null: the host).
        /// </summary>
        public Guid? TenantId { get; set; }

        /// <summary>
        /// The sport, taken from the region on creation.
        /// </summary>
        public Guid SportId { get; set; }

        /// <summary>
        /// The region (Regions.Id).
        /// </summary>
        public Guid RegionId { get; set; }

        /// <summary>
        /// The parent section.
        /// </summary>
        public Guid? ParentId { get; set; }

        /// <summary>
        /// Whether the section is active.
        /// </summary>
        public EntityStatus Status { get; set; }

        /// <summary>
        /// Hot.
        /// </summary>
        public bool IsHot { get; set; }

        /// <summary>
        /// Name.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Subtitle.
        /// </summary>
        public string SubTitle { get; set; }

        /// <summary>
        /// Short name.
        /// </summary>
        public string ShortName { get; set; }

        /// <summary>
        /// Alias.
        /// </summary>
        public string AliasName { get; set; }

        /// <summary>
        /// Code.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Logo.
        /// </summary>
        public string ICO { get; set; }

        /// <summary>
        /// Thumbnail.
        /// </summary>
        public string Thumb { get; set; }

        /// <summary>
        /// Synopsis.
        /// </summary>
        public string Synopsis { get; set; }

        /// <summary>
        /// Kind.
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// Initial letter.
        /// </summary>
        public string Initial { get; set; }

        /// <summary>
        /// Level.
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// Sort order, highest first.
        /// </summary>
        public int Sort { get; set; }

        /// <summary>
        /// Number within the match lists.
        /// </summary>
        public int No { get; set; }

        /// <summary>
        /// Whether the spider collects it.
        /// </summary>
        public bool IsCollect { get; set; }

        /// <summary>
        /// Colour.
        /// </summary>
        public string LineColor { get; set; }

        /// <summary>
        /// Event name (match-row schema).
        /// </summary>
        public string EventName { get; set; }

        /// <summary>
        /// Score (match-row schema).
        /// </summary>
        public string SectionScore { get; set; }

        /// <summary>
        /// Match time (match-row schema).
        /// </summary>
        public DateTime SectionDatetime { get; set; }

        /// <summary>
        /// Ball game type (match-row schema).
        /// </summary>
        public BallGameType SectionType { get; set; }

        /// <summary>
        /// Line type (match-row schema).
        /// </summary>
        public EnumLineType LineType { get; set; }

        /// <summary>
        /// Team A.
        /// </summary>
        public string TeamAName { get; set; }

        /// <summary>
        /// Team B.
        /// </summary>
        public string TeamBName { get; set; }

        /// <summary>
        /// Whether the host gives the handicap.
        /// </summary>
        public bool HostLetBall { get; set; }

        /// <summary>
        /// Handicap.
        /// </summary>
        public decimal LetBallCount { get; set; }

        /// <summary>
        /// Handicap result.
        /// </summary>
        public string HostLetBallWinOrLose { get; set; }

        /// <summary>
        /// Whether the host gives the half-time handicap.
        /// </summary>
        public bool HalfHostLetBall { get; set; }

        /// <summary>
        /// Half-time handicap.
        /// </summary>
        public decimal HalfLetBallCount { get; set; }

        /// <summary>
        /// Half-time handicap result.
        /// </summary>
        public string HalfHostLetBallWinOrLose { get; set; }

        /// <summary>
        /// Lowest odds.
        /// </summary>
        public decimal OddsMin { get; set; }
    }

    /// <summary>
    /// Repository of Sections.
    /// </summary>
    public interface ISectionsRepository : IRepository<Sections, Guid>
    {
    }
}
