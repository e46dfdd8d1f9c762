using System;
using QuaviNia.XTime.SportAnalyse.Enum;
using Volo.Abp.Application.Dtos;

namespace QuaviNia.XTime.SportAnalyse.Sport.Dtos
{
    /// <summary>
    /// A followed match.
    /// </summary>
    public class CollectMatchesDto : EntityDto<Guid>
    {
        public Guid UserId { get; set; }

        public Guid MatchId { get; set; }
    }

    /// <summary>
    /// Changes to a followed match.
    /// </summary>
    public class CollectMatchesUpdateDto
    {
        public Guid MatchId { get; set; }
    }

    /// <summary>
    /// A team's info.
    /// </summary>
    public class TeamInfosDto : EntityDto<Guid>
    {
    }

    /// <summary>
    /// A new team info.
    /// </summary>
    public class TeamInfosCreateDto
    {
    }

    /// <summary>
    /// Changes to a team info.
    /// </summary>
    public class TeamInfosUpdateDto
    {
    }

    /// <summary>
    /// A team's home.
    /// </summary>
    public class TeamHomesDto : EntityDto<Guid>
    {
    }

    /// <summary>
    /// A new team home.
    /// </summary>
    public class TeamHomesCreateDto
    {
    }

    /// <summary>
    /// Changes to a team home.
    /// </summary>
    public class TeamHomesUpdateDto
    {
    }

    /// <summary>
    /// A match summary to store.
    /// </summary>
    public class MatchSummaryDatasUpdateDto
    {
        public Guid MatchId { get; set; }

        public Guid SectionId { get; set; }

        public PlayType Type { get; set; }

        /// <summary>
        /// JSON of a <see cref="PlayType5DataDto"/>.
        /// </summary>
        public string Data { get; set; }

        public int ConfidenceIndex { get; set; }

        public string Result { get; set; }
    }
}
