using System;
using Volo.Abp.Application.Dtos;

namespace QuaviNia.XTime.SportAnalyse.VipCard.Dtos
{
    /// <summary>
    /// A single match a user bought.
    /// </summary>
    public class UserVipMatchesDto : EntityDto<Guid>
    {
        public Guid UserId { get; set; }

        public Guid MatchId { get; set; }

        /// <summary>
        /// The card (goods) the match was bought with.
        /// </summary>
        public Guid CardId { get; set; }

        public Guid OrderId { get; set; }
    }

    /// <summary>
    /// A new bought match.
    /// </summary>
    public class UserVipMatchesCreateDto
    {
        public Guid UserId { get; set; }

        public Guid MatchId { get; set; }

        public Guid CardId { get; set; }

        public Guid OrderId { get; set; }
    }

    /// <summary>
    /// Changes to a bought match.
    /// </summary>
    public class UserVipMatchesUpdateDto
    {
        public Guid MatchId { get; set; }
    }
}
