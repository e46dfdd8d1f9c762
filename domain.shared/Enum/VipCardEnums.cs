namespace QuaviNia.XTime.SportAnalyse.Enum
{
    /// <summary>
    /// The kind of a membership card; also the Value of its card group.
    /// </summary>
    public enum VipCardCategory
    {
        /// <summary>
        /// Membership.
        /// </summary>
        Vip = 1,

        /// <summary>
        /// Mystery code card.
        /// </summary>
        MysteryCode = 2,

        /// <summary>
        /// Site card: buying it creates a UserVipCards row.
        /// </summary>
        Site = 3,

        /// <summary>
        /// Single-match pass: buying it creates a UserVipMatches row for the match id in the order's AdditionalInfo.
        /// </summary>
        Match = 4
    }

    /// <summary>
    /// The state of a user's card.
    /// </summary>
    public enum UserVipCardStatus
    {
        /// <summary>
        /// In force (listed first).
        /// </summary>
        Active = 1,

        /// <summary>
        /// No longer in force (listed last).
        /// </summary>
        Expired = 2
    }

    /// <summary>
    /// The kind of an equity entry of a card.
    /// </summary>
    public enum VipCardConfigEquityType
    {
        CustomizationContent1 = 1,
        CustomizationContent2 = 2,
        CustomizationContent3 = 3
    }

    /// <summary>
    /// How an inviter's commission is computed.
    /// </summary>
    public enum DistributionProportionType
    {
        /// <summary>
        /// Value is a rate scaled by 10000 of the paid total.
        /// </summary>
        DistributionDiscountRate = 1,

        /// <summary>
        /// Value is a fixed amount scaled by 100.
        /// </summary>
        DistributionFixedAmount = 2
    }
}
