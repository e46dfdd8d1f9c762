using System;
using QuaviNia.XTime.SportAnalyse.Public;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// A data company (odds provider).
    /// </summary>
    public class Companies : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        protected Companies()
        {
        }

        /// <summary>
        /// A new row with the given id.
        /// </summary>
        public Companies(Guid id)
            : base(id)
        {
        }

        /// <summary>
        /// The tenant (null: the host).
        /// </summary>
        public Guid? TenantId { get; set; }

        /// <summary>
        /// The channel, taken from the sport on creation.
        /// </summary>
        public Guid? ChannelId { get; set; }

        /// <summary>
        /// The sport (Sports.Id).
        /// </summary>
        public Guid SportId { get; set; }

        /// <summary>
        /// Kind.
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// Whether it is in use.
        /// </summary>
        public CommonStatus Status { get; set; }

        /// <summary>
        /// Name.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Alias.
        /// </summary>
        public string AliasName { get; set; }

        /// <summary>
        /// Short name.
        /// </summary>
        public string ShortName { get; set; }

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
        /// Sort order, highest first.
        /// </summary>
        public int Sort { get; set; }

        /// <summary>
        /// Whether the spider collects it.
        /// </summary>
        public bool IsCollect { get; set; }
    }

    /// <summary>
    /// Repository of Companies.
    /// </summary>
    public interface ICompaniesRepository : IRepository<Companies, Guid>
    {
    }
}
