using System;
using System.ComponentModel.DataAnnotations.Schema;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// A team.
    /// </summary>
    public class Teams : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        protected Teams()
        {
        }

        /// <summary>
        /// The tenant (null: the host).
        /// </summary>
        public Guid? TenantId { get; set; }

        /// <summary>
        /// Name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Short name.
        /// </summary>
        public string ShortName { get; set; }

        /// <summary>
        /// Logo.
        /// </summary>
        public string ICO { get; set; }

        /// <summary>
        /// The name under the title the order pages read.
        /// </summary>
        [NotMapped]
        public string Title => Name;
    }

    /// <summary>
    /// Repository of Teams.
    /// </summary>
    public interface ITeamsRepository : IRepository<Teams, Guid>
    {
    }
}
