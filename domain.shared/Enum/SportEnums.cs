namespace QuaviNia.XTime.SportAnalyse.Enum
{
    /// <summary>
    /// Play type (analysis kind) of configs, summaries and match data.
    /// </summary>
    public enum PlayType
    {
        /// <summary>
        /// 让球 (handicap).
        /// </summary>
        PlayType1 = 1,

        /// <summary>
        /// 进球 (goals).
        /// </summary>
        PlayType2 = 2,

        /// <summary>
        /// 胜平负 (win/draw/lose).
        /// </summary>
        PlayType3 = 3,

        PlayType4 = 4,

        PlayType5 = 5,

        WhoGetsMostCorners = 6,

        RedAndBlack = 7,

        WhoGetsFirstTrushAfter20Minutes = 8,

        WhoGetsFirstTrushAfter70Minutes = 9,

        IsPenaltyIn = 10,

        CaiJingData = 11,

        /// <summary>
        /// The probability-statistics name of play type 1.
        /// </summary>
        WLDWINORLOSER1 = PlayType1,

        /// <summary>
        /// The probability-statistics name of play type 2.
        /// </summary>
        DXWINORLOSER2 = PlayType2
    }

    /// <summary>
    /// Which match list is asked for.
    /// </summary>
    public enum MatchListType
    {
        /// <summary>
        /// Recent matches (the lists' default branch, 最近赛事).
        /// </summary>
        Recent = 0,

        All = 1,

        LeftRightPermission = 2,

        OneDay = 3,

        TwoDay = 4,

        /// <summary>
        /// Matches the user follows.
        /// </summary>
        Collect = 5,

        /// <summary>
        /// Finished matches.
        /// </summary>
        History = 6
    }

    /// <summary>
    /// The dimension a match list is restricted by.
    /// </summary>
    public enum DimensionType
    {
        /// <summary>
        /// Restricted to one section.
        /// </summary>
        LeftRightPermission = 1
    }

    /// <summary>
    /// The kind of a match, read from its result text.
    /// </summary>
    public enum MatcheType
    {
        /// <summary>
        /// 胜平负 (win/draw/lose).
        /// </summary>
        SPF = 1,

        /// <summary>
        /// 让球胜负 (handicap win/lose).
        /// </summary>
        RQSF = 2
    }

    /// <summary>
    /// The stored state of a match (Matches.Status).
    /// </summary>
    public enum MatcheStatus
    {
        /// <summary>
        /// Finished (完场).
        /// </summary>
        Over = 3
    }

    /// <summary>
    /// How a section config time is given.
    /// </summary>
    public enum SectionConfigTimeType
    {
        /// <summary>
        /// Value is a number of minutes before the match start.
        /// </summary>
        MinBeforeTheEndOfTheGame = 1,

        /// <summary>
        /// Value is a time of day "HH:mm:ss" on the day before the match.
        /// </summary>
        DailyBeforeConcurrentGames = 2
    }

    /// <summary>
    /// How a company took part in a config test.
    /// </summary>
    public enum TestConfigCompanyType
    {
        /// <summary>
        /// Scored with its saved config.
        /// </summary>
        Use = 1,

        /// <summary>
        /// Scored with the draft config and selected.
        /// </summary>
        Selected = 2,

        /// <summary>
        /// Scored with the draft config, not selected.
        /// </summary>
        Unselected = 3
    }
}
