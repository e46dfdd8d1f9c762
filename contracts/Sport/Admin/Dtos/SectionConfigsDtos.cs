using System;
using System.Collections.Generic;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.SportAnalyse.Enum;
using Volo.Abp.Application.Dtos;

namespace QuaviNia.XTime.SportAnalyse.Sport.Admin.Dtos
{
    /// <summary>
    /// Saves one config for every section and company given, replacing the old ones of the play type.
    /// </summary>
    public class SectionConfigsCreateDto
    {
        public List<Guid> SectionIds { get; set; }

        public List<Guid> CompanyIds { get; set; }

        public PlayType Type { get; set; }

        public SectionConfigsConfig Config { get; set; }
    }

    /// <summary>
    /// Whether a config was saved.
    /// </summary>
    public class SectionConfigsCreateResponseDto
    {
        public bool Result { get; set; }
    }

    /// <summary>
    /// A new config text for a section config.
    /// </summary>
    public class SectionConfigsUpdateDto
    {
        public SectionConfigsConfig Config { get; set; }
    }

    /// <summary>
    /// A section config with its last test result.
    /// </summary>
    public class SectionConfigsDto : EntityDto<Guid>
    {
        public Guid SectionId { get; set; }

        public Guid CompanyId { get; set; }

        public PlayType Type { get; set; }

        public EntityStatus Status { get; set; }

        public SectionConfigsConfig Config { get; set; }

        public SectionConfigsTestResponseDtoTypeResult TestResult { get; set; }
    }

    /// <summary>
    /// The configs of one section.
    /// </summary>
    public class SectionConfigBySectionRequestDto
    {
        public Guid SectionId { get; set; }
    }

    /// <summary>
    /// Back-tests a draft config (and the saved ones) of a play type on the latest matches of some sections.
    /// </summary>
    public class SectionConfigsTestRequestDto
    {
        public List<Guid> SectionIds { get; set; }

        /// <summary>
        /// The companies whose draft results are marked Selected.
        /// </summary>
        public List<Guid> CompanyIds { get; set; }

        /// <summary>
        /// The draft config; null scores the saved configs only.
        /// </summary>
        public SectionConfigsConfig Config { get; set; }

        /// <summary>
        /// How many latest matches per section; 60 when 0 or less.
        /// </summary>
        public int MatchesCount { get; set; }

        public PlayType Type { get; set; }
    }

    /// <summary>
    /// Back-tests the saved configs of a play type on the latest matches of some sections (all when none given).
    /// </summary>
    public class SectionConfigsTestCurrentRequestDto
    {
        public List<Guid> SectionIds { get; set; }

        /// <summary>
        /// How many latest matches per section; 60 when 0 or less.
        /// </summary>
        public int MatchesCount { get; set; }

        public PlayType Type { get; set; }
    }

    /// <summary>
    /// The test results of one section.
    /// </summary>
    public class SectionConfigsTestResponseDto
    {
        public SectionConfigsTestResponseDtoSection Section { get; set; }

        public List<SectionConfigsTestResponseDtoType> Types { get; set; }
    }

    /// <summary>
    /// The section of a test result.
    /// </summary>
    public class SectionConfigsTestResponseDtoSection
    {
        public Guid Id { get; set; }

        public string Title { get; set; }
    }

    /// <summary>
    /// The test results of one play type, best hit rate first.
    /// </summary>
    public class SectionConfigsTestResponseDtoType
    {
        public PlayType Type { get; set; }

        public List<SectionConfigsTestResponseDtoTypeResult> CompanyResults { get; set; }
    }

    /// <summary>
    /// The tallies of one company's config: matches with a result, hits, and both by star level.
    /// </summary>
    public class SectionConfigsTestResponseDtoTypeResult
    {
        public SectionConfigsTestResponseDtoCompany Company { get; set; }

        public int TotalMatchCount { get; set; }

        public int RightTotalMatchCount { get; set; }

        /// <summary>
        /// RightTotalMatchCount / TotalMatchCount; 0 when there is no match.
        /// </summary>
        public decimal RightTotalProportion => TotalMatchCount == 0 ? 0 : (decimal)RightTotalMatchCount / TotalMatchCount;

        public int ZeroStarMatchCount { get; set; }

        public int OneStarMatchCount { get; set; }

        public int TwoStarMatchCount { get; set; }

        public int ThreeStarMatchCount { get; set; }

        public int FourStarMatchCount { get; set; }

        public int FiveStarMatchCount { get; set; }

        public int RightZeroStarMatchCount { get; set; }

        public int RightOneStarMatchCount { get; set; }

        public int RightTwoStarMatchCount { get; set; }

        public int RightThreeStarMatchCount { get; set; }

        public int RightFourStarMatchCount { get; set; }

        public int RightFiveStarMatchCount { get; set; }
    }

    /// <summary>
    /// The company of a test result and how it took part.
    /// </summary>
    public class SectionConfigsTestResponseDtoCompany
    {
        public Guid Id { get; set; }

        public string Title { get; set; }

        public TestConfigCompanyType Type { get; set; }
    }

    /// <summary>
    /// A page of multi-company configs, by section or company name.
    /// </summary>
    public class SectionConfigMultyPageRequestDto : PagedAndSortedResultRequestDto
    {
        public string SectionName { get; set; }
    }

    /// <summary>
    /// A multi-company config in a page, with its section's and company's names.
    /// </summary>
    public class SectionConfigMultyPageDto : EntityDto<Guid>
    {
        public SectionConfigMultyPageDto()
        {
        }

        public SectionConfigMultyPageDto(Guid id, string sectionName, string companyName, PlayType type, string config)
        {
            Id = id;
            SectionName = sectionName;
            CompanyName = companyName;
            Type = type;
            Config = config;
        }

        public string SectionName { get; set; }

        public string CompanyName { get; set; }

        public PlayType Type { get; set; }

        /// <summary>
        /// The config as stored (JSON).
        /// </summary>
        public string Config { get; set; }
    }

    /// <summary>
    /// Saves the configs of several companies for one section and play type.
    /// </summary>
    public class SectionConfigMultyCreateDto
    {
        public Guid SectionId { get; set; }

        public PlayType Type { get; set; }

        public List<SectionConfigMultyCreateDtoConfig> Configs { get; set; }
    }

    /// <summary>
    /// One company's config.
    /// </summary>
    public class SectionConfigMultyCreateDtoConfig
    {
        public Guid CompanyId { get; set; }

        public SectionConfigsConfig Config { get; set; }
    }

    /// <summary>
    /// A new config for a multi-company config.
    /// </summary>
    public class SectionConfigMultyUpdateDto
    {
        public SectionConfigsConfig Config { get; set; }
    }

    /// <summary>
    /// A multi-company config.
    /// </summary>
    public class SectionConfigMultyDto : EntityDto<Guid>
    {
        public Guid SectionId { get; set; }

        public Guid CompanyId { get; set; }

        public PlayType Type { get; set; }

        /// <summary>
        /// The config as stored (JSON).
        /// </summary>
        public string Config { get; set; }
    }
}
