using System;
using QuaviNia.XTime.SportAnalyse.Enum;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// Data of a company for a match and play type.
    /// </summary>
    public class MatchDatas : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        protected MatchDatas()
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
        /// The company (Companies.Id).
        /// </summary>
        public Guid CompanyId { get; set; }

        /// <summary>
        /// The play type.
        /// </summary>
        public PlayType Type { get; set; }

        /// <summary>
        /// The data (JSON List<List<string>>).
        /// </summary>
        public string Data { get; set; }
    }

    /// <summary>
    /// Repository of MatchDatas.
    /// </summary>
    public interface IMatchDatasRepository : IRepository<MatchDatas, Guid>
    {
    }
}
