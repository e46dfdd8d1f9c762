using System;
using QuaviNia.XTime.SportAnalyse.Dtos;
using QuaviNia.XTime.SportAnalyse.Public;
using Volo.Abp.Application.Dtos;

namespace QuaviNia.XTime.SportAnalyse.Sport.Admin.Dtos
{
    /// <summary>
    /// A page of a channel's companies (the channel is always filtered, even when null), by sport, type, status
    /// and title keyword.
    /// </summary>
    public class CompaniesPageRequestDto : PageRequestDto
    {
        public Guid? ChannelId { get; set; }

        public Guid? SportId { get; set; }

        public int? Type { get; set; }

        public CommonStatus? Status { get; set; }

        public string Keyword { get; set; }
    }

    /// <summary>
    /// Changes to a company.
    /// </summary>
    public class CompaniesUpdateRequestDto
    {
        public int Type { get; set; }

        public string Title { get; set; }

        public string Code { get; set; }

        public string ICO { get; set; }

        public string Thumb { get; set; }

        public string Synopsis { get; set; }

        public CommonStatus Status { get; set; }

        public int Sort { get; set; }

        public bool IsCollect { get; set; }
    }

    /// <summary>
    /// A new company of a sport.
    /// </summary>
    public class CompaniesCreateRequestDto : CompaniesUpdateRequestDto
    {
        public Guid SportId { get; set; }
    }

    /// <summary>
    /// A company (odds provider).
    /// </summary>
    public class CompaniesDto : EntityDto<Guid>
    {
        public Guid SportId { get; set; }

        public int Type { get; set; }

        public string Title { get; set; }

        public string Code { get; set; }

        public string ICO { get; set; }

        public string Thumb { get; set; }

        public string Synopsis { get; set; }

        public CommonStatus Status { get; set; }

        public int Sort { get; set; }

        public bool IsCollect { get; set; }
    }

    /// <summary>
    /// A company in a page.
    /// </summary>
    public class CompaniesPageResponseDto : CompaniesDto
    {
    }

    /// <summary>
    /// The company just created or changed.
    /// </summary>
    public class CompaniesCreateResponseDto : CompaniesDto
    {
    }

    /// <summary>
    /// A page of a channel's source sites, optionally of one status, by title keyword.
    /// </summary>
    public class SourceSitesPageRequestDto : PageRequestDto
    {
        public Guid ChannelId { get; set; }

        public CommonStatus? Status { get; set; }

        public string Keyword { get; set; }
    }

    /// <summary>
    /// Changes to a source site.
    /// </summary>
    public class SourceSitesUpdateRequestDto
    {
        public string Title { get; set; }

        public string Code { get; set; }

        public string Synopsis { get; set; }

        /// <summary>
        /// Any JSON; stored serialized.
        /// </summary>
        public object Config { get; set; }

        public CommonStatus Status { get; set; }

        public int Sort { get; set; }
    }

    /// <summary>
    /// A new source site of a channel.
    /// </summary>
    public class SourceSitesCreateRequestDto : SourceSitesUpdateRequestDto
    {
        public Guid ChannelId { get; set; }
    }

    /// <summary>
    /// A source site (data source).
    /// </summary>
    public class SourceSitesDto : EntityDto<Guid>
    {
        public Guid ChannelId { get; set; }

        public string Title { get; set; }

        public string Code { get; set; }

        public string Synopsis { get; set; }

        /// <summary>
        /// The config as stored (JSON).
        /// </summary>
        public string Config { get; set; }

        public CommonStatus Status { get; set; }

        public int Sort { get; set; }
    }

    /// <summary>
    /// A source site in a page.
    /// </summary>
    public class SourceSitesPageResponseDto : SourceSitesDto
    {
    }

    /// <summary>
    /// The source site just created or changed.
    /// </summary>
    public class SourceSitesCreateResponseDto : SourceSitesDto
    {
    }

    /// <summary>
    /// A source site's company.
    /// </summary>
    public class SourceSiteCompaniesDto : EntityDto<Guid>
    {
    }

    /// <summary>
    /// A source site's company in a page.
    /// </summary>
    public class SourceSiteCompaniesPageResponseDto : SourceSiteCompaniesDto
    {
    }

    /// <summary>
    /// The source site's company just created.
    /// </summary>
    public class SourceSiteCompaniesCreateResponseDto : SourceSiteCompaniesDto
    {
    }

    /// <summary>
    /// A region in a page.
    /// </summary>
    public class RegionsPageResponseDto : EntityDto<Guid>
    {
        public string Title { get; set; }
    }

    /// <summary>
    /// A sport.
    /// </summary>
    public class SportsDto : EntityDto<Guid>
    {
        public Guid ChannelId { get; set; }

        public string Title { get; set; }

        public string Code { get; set; }

        public CommonStatus Status { get; set; }

        public int Sort { get; set; }
    }

    /// <summary>
    /// A sport in a page.
    /// </summary>
    public class SportsPageResponseDto : SportsDto
    {
    }

    /// <summary>
    /// The sport just created.
    /// </summary>
    public class SportsCreateResponseDto : SportsDto
    {
    }

    /// <summary>
    /// The sport just changed.
    /// </summary>
    public class SportsUpdateResponseDto : SportsDto
    {
    }
}
