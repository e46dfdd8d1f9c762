namespace QuaviNia.XTime.SportAnalyse.Enum
{
    /// <summary>
    /// What an order buys.
    /// </summary>
    public enum OrderCategory
    {
        /// <summary>
        /// A membership card (the goods is a VipCards row).
        /// </summary>
        VipCard = 1,

        /// <summary>
        /// A redemption code; listed as the reward detail (红包明细).
        /// </summary>
        RedemptionCode = 2,

        /// <summary>
        /// Real money; listed as the recharge detail (充值明细).
        /// </summary>
        RealMoney = 3,

        /// <summary>
        /// An information item.
        /// </summary>
        Info = 4,

        /// <summary>
        /// A single match.
        /// </summary>
        Match = 5
    }

    /// <summary>
    /// The state of an order.
    /// </summary>
    public enum OrderStatus
    {
        /// <summary>
        /// Created, not finished yet (every new order).
        /// </summary>
        Pending = 0,

        /// <summary>
        /// Paid and delivered.
        /// </summary>
        Completed = 1,

        /// <summary>
        /// Cancelled.
        /// </summary>
        Cancelled = 2
    }

    /// <summary>
    /// Whether an order is paid.
    /// </summary>
    public enum PaymentStatus
    {
        /// <summary>
        /// Not paid (every new order).
        /// </summary>
        Unpaid = 0,

        /// <summary>
        /// Paid.
        /// </summary>
        Payd = 1
    }
}
