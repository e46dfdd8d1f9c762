using System;
using QuaviNia.XTime.SportAnalyse.Public;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// A source site the spider reads.
    /// </summary>
    public class SourceSites : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        protected SourceSites()
        {
        }

        /// <summary>
        /// A new row with the given id.
        /// </summary>
        public SourceSites(Guid id)
            : base(id)
        {
        }

        /// <summary>
        /// The tenant (null: the host).
        /// </summary>
        public Guid? TenantId { get; set; }

        /// <summary>
        /// The channel.
        /// </summary>
        public Guid ChannelId { get; set; }

        /// <summary>
        /// Name.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Code.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Synopsis.
        /// </summary>
        public string Synopsis { get; set; }

        /// <summary>
        /// The config (JSON).
        /// </summary>
        public string Config { get; set; }

        /// <summary>
        /// Whether it is in use.
        /// </summary>
        public CommonStatus Status { get; set; }

        /// <summary>
        /// Sort order, highest first.
        /// </summary>
        public int Sort { get; set; }
    }

    /// <summary>
    /// Repository of SourceSites.
    /// </summary>
    public interface ISourceSitesRepository : IRepository<SourceSites, Guid>
    {
    }
}
