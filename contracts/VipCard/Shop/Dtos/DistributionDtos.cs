using System;

namespace QuaviNia.XTime.SportAnalyse.VipCard.Shop.Dtos
{
    /// <summary>
    /// The commission one inviter earns on an order.
    /// </summary>
    public class UserDistributionCommissionDto
    {
        /// <summary>
        /// The inviter.
        /// </summary>
        public Guid UserId { get; set; }

        public decimal Commission { get; set; }
    }
}
