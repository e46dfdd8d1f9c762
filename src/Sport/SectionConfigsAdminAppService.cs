/*
 * Manages configs kept per section, company and play type as JSON, and scores how a config would
 * have done against recent match data. Insert and update build or change the entity through
 * SectionConfigsManager, save it through the repository, and turn any failure into a
 * UserFriendlyException. TestAsync and TestCurrentAsync load the sections and every company whose
 * Status is Normal, then call TestSingalSectionAsync once per section and keep the results that
 * are not null. TestSingalSectionAsync gathers the newest matches and their data rows. For each
 * company it scores the request's draft config and the company's saved config through
 * CalculationRightTotalMatchCount, CalculationRightCount or BasketballCalculationRightCount. Those
 * routines walk the data rows, ask IMatchSummaryDatasAdminAppService for a date list and an
 * outcome per row, and add the outcome's flags to counters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.ObjectMapping;
using Volo.Abp.Uow;
using Volo.Abp;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.Helper;
using QuaviNia.XTime.Common;
using QuaviNia.XTime.Site.Exceptions;
using Microsoft.Extensions.Logging;
using QuaviNia.XTime.SportAnalyse.Enum;
using QuaviNia.XTime.SportAnalyse.Sport.Admin.Dtos;
using QuaviNia.XTime.SportAnalyse.Sport.Manager;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    [Microsoft.AspNetCore.Authorization.Authorize]
    public partial class SectionConfigsAdminAppService : SportAnalyseAppService, ISectionConfigsAdminAppService
    {
        /// <summary>
        /// Saved configs; InsertAsync looks up and replaces a row by its section, company and Type
        /// together, and the test path reads them per section.
        /// </summary>
        private readonly ISectionConfigsRepository _sectionConfigsRepository;
        /// <summary>
        /// Builds the new entity in InsertAsync and applies the new Config JSON in UpdateAsync; the
        /// repository call that follows is what saves it.
        /// </summary>
        private readonly SectionConfigsManager _sectionConfigsManager;
        /// <summary>
        /// Read only by the test methods, for companies whose Status is Normal; each such company
        /// is one candidate in the scoring.
        /// </summary>
        private readonly ICompaniesRepository _companiesRepository;
        private readonly ISectionsRepository _sectionsRepository;
        /// <summary>
        /// Joined with match data in TestSingalSectionAsync, so only matches that have at least one
        /// data row are scored.
        /// </summary>
        private readonly IMatchesRepository _matchesRepository;
        private readonly IMatchDatasRepository _matchDatasRepository;
        /// <summary>
        /// Supplies the date list built from a config and a start time, and the per-type result and
        /// deal calls whose flags become the counters.
        /// </summary>
        private readonly IMatchSummaryDatasAdminAppService _matchSummaryDatasAdminAppService;
        private readonly ILogger<SectionConfigsAdminAppService> _logger;
        /// <summary>
        /// Looked up by the SportId of the first, newest match; the lowercased Code chooses between
        /// the basketball routine and the other one.
        /// </summary>
        private readonly ISportsRepository _sportsRepository;

        /// <summary>
        /// Dependencies arrive through injection and are only stored; no other work happens here.
        /// </summary>
        public SectionConfigsAdminAppService(
          ISectionConfigsRepository sectionConfigsRepository,
          SectionConfigsManager sectionConfigsManager,
          ICompaniesRepository companiesRepository,
          ISectionsRepository sectionsRepository,
          IMatchesRepository matchesRepository,
          IMatchDatasRepository matchDatasRepository,
          IMatchSummaryDatasAdminAppService matchSummaryDatasAdminAppService,
          ILogger<SectionConfigsAdminAppService> logger,
          ISportsRepository sportsRepository)
        {
            _sectionConfigsRepository = sectionConfigsRepository;
            _sectionConfigsManager = sectionConfigsManager;
            _companiesRepository = companiesRepository;
            _sectionsRepository = sectionsRepository;
            _matchesRepository = matchesRepository;
            _matchDatasRepository = matchDatasRepository;
            _matchSummaryDatasAdminAppService = matchSummaryDatasAdminAppService;
            _logger = logger;
            _sportsRepository = sportsRepository;
        }

        /// <summary>
        /// Writes one config per pair of section and company. Two SectionIds and three CompanyIds
        /// give six rows, each with the same Type and the same serialized Config.
        /// </summary>
        public virtual async Task<SectionConfigsCreateResponseDto> InsertAsync(SectionConfigsCreateDto input)
        {
            SectionConfigsCreateResponseDto response = new SectionConfigsCreateResponseDto();
            try
            {
                // An empty list is refused before anything is written. A null list makes Any
                // throw, and the catch below turns that into a user-facing message as well.
                if (!input.SectionIds.Any())
                {
                    throw new ParameterValueErrorException("SectionIds");
                }
                if (!input.CompanyIds.Any())
                {
                    throw new ParameterValueErrorException("CompanyIds");
                }
                foreach (Guid sectionId in input.SectionIds)
                {
                    foreach (Guid companyId in input.CompanyIds)
                    {
                        // At most one existing row per section, company and Type is read. When one
                        // is found, its TestResult is kept and carried into the new row, so
                        // inserting again keeps the last stored test outcome.
                        SectionConfigs oldConfig = await _sectionConfigsRepository.FirstOrDefaultAsync(x => x.SectionId == sectionId && x.CompanyId == companyId && x.Type == input.Type).ConfigureAwait(false);
                        string oldTestResult = string.Empty;
                        if (oldConfig != null)
                        {
                            oldTestResult = oldConfig.TestResult;
                            // The old row is deleted before the new one is inserted, with autoSave
                            // set to true, so the pass does not leave two rows for the same
                            // section, company and Type.
                            await _sectionConfigsRepository.DeleteAsync(oldConfig, true).ConfigureAwait(false);
                        }
                        // CurrentTenant.Id ties the row to the caller's tenant and is null for the
                        // host. Config is stored as JSON text, and oldTestResult stays empty when
                        // no earlier row existed.
                        SectionConfigs model = await _sectionConfigsManager.CreateAsync(CurrentTenant.Id, sectionId, input.Type, companyId, JsonHelper.SerializeObject(input.Config), oldTestResult).ConfigureAwait(false);
                        model = await _sectionConfigsRepository.InsertAsync(model, true).ConfigureAwait(false);
                    }
                }
                // Result is set only after every pair has been written; any failure skips this
                // line and reaches the caller as the exception below.
                response.Result = true;
            }
            catch (Exception ex)
            {
                // Every exception, including the parameter checks above, is rethrown as a
                // UserFriendlyException that carries only its message and is logged at Warning
                // level.
                throw new UserFriendlyException(ex.Message, null, null, null, LogLevel.Warning);
            }
            return response;
        }

        /// <summary>
        /// Looks up by primary key and throws DataNotExistsErrorException when no row exists,
        /// instead of returning null.
        /// </summary>
        public virtual async Task<SectionConfigsDto> SelectAsync(Guid id)
        {
            SectionConfigs config = await _sectionConfigsRepository.FirstOrDefaultAsync(x => x.Id == id).ConfigureAwait(false);
            if (config == null)
            {
                throw new DataNotExistsErrorException("SectionConfigs");
            }
            return ObjectMapper.Map<SectionConfigs, SectionConfigsDto>(config);
        }

        /// <summary>
        /// Filters on section and Type only, not on company, so when several companies have a
        /// config it returns whichever matching row FirstOrDefaultAsync yields first.
        /// </summary>
        public virtual async Task<SectionConfigsDto> SelectAsync(Guid sectionId, PlayType playType)
        {
            SectionConfigs config = await _sectionConfigsRepository.FirstOrDefaultAsync(x => x.SectionId == sectionId && x.Type == playType).ConfigureAwait(false);
            if (config == null)
            {
                throw new DataNotExistsErrorException("SectionConfigs");
            }
            return ObjectMapper.Map<SectionConfigs, SectionConfigsDto>(config);
        }

        /// <summary>
        /// Returns every config of the section across companies and types. An empty result is
        /// treated as an error, not returned as an empty list.
        /// </summary>
        public virtual async Task<List<SectionConfigsDto>> SelectAsync(SectionConfigBySectionRequestDto input)
        {
            List<SectionConfigs> configs = await _sectionConfigsRepository.GetListAsync(x => x.SectionId == input.SectionId).ConfigureAwait(false);
            if (!configs.Any())
            {
                throw new DataNotExistsErrorException("SectionConfigs");
            }
            return ObjectMapper.Map<List<SectionConfigs>, List<SectionConfigsDto>>(configs);
        }

        /// <summary>
        /// Deletes by key with no existence check and no error wrapping in this method.
        /// </summary>
        public virtual async Task DeleteAsync(Guid id)
        {
            await _sectionConfigsRepository.DeleteAsync(id).ConfigureAwait(false);
        }

        /// <summary>
        /// Passes only the new Config JSON to the manager. The entity is first looked up by id and
        /// then saved back.
        /// </summary>
        public virtual async Task<SectionConfigsCreateResponseDto> UpdateAsync(Guid id, SectionConfigsUpdateDto input)
        {
            SectionConfigsCreateResponseDto response = new SectionConfigsCreateResponseDto();
            try
            {
                SectionConfigs config = await _sectionConfigsRepository.FirstOrDefaultAsync(x => x.Id == id).ConfigureAwait(false);
                if (config == null)
                {
                    // This throw happens inside the try, so the caller receives it as a
                    // UserFriendlyException with the same message.
                    throw new DataNotExistsErrorException("SectionConfigs");
                }
                config = await _sectionConfigsManager.UpdateAsync(config, JsonHelper.SerializeObject(input.Config)).ConfigureAwait(false);
                // No autoSave argument is given here, so the save follows the surrounding unit of
                // work.
                config = await _sectionConfigsRepository.UpdateAsync(config).ConfigureAwait(false);
                response.Result = true;
            }
            catch (Exception ex)
            {
                throw new UserFriendlyException(ex.Message, null, null, null, LogLevel.Warning);
            }
            return response;
        }

        /// <summary>
        /// Scores the request's draft Config for each requested section and returns one entry for
        /// each section that had data.
        /// </summary>
        public virtual async Task<List<SectionConfigsTestResponseDto>> TestAsync(SectionConfigsTestRequestDto input)
        {
            // All four members are required here, unlike in TestCurrentAsync, because the draft
            // Config is scored and CompanyIds marks which companies were picked.
            if (input == null || input.CompanyIds == null || input.Config == null || input.SectionIds == null)
            {
                throw new ParameterValueErrorException("input");
            }
            // A MatchesCount of zero or less falls back to 60, so -5 becomes 60 and 25 stays 25.
            // The value is written back into input, so TestSingalSectionAsync reads the adjusted
            // count.
            input.MatchesCount = ((input.MatchesCount <= 0) ? 60 : input.MatchesCount);
            // Ids that match no section are dropped without notice; the request is refused only
            // when none of them match.
            List<Sections> sections = await _sectionsRepository.GetListAsync(x => input.SectionIds.Contains(x.Id)).ConfigureAwait(false);
            if (sections == null || !sections.Any())
            {
                throw new ParameterValueErrorException("SectionIds");
            }
            // Every Normal company is scored, not only those in CompanyIds. The id list only
            // decides whether a draft result is tagged Selected or Unselected.
            List<Companies> allCompanies = await _companiesRepository.GetListAsync(x => x.Status == SportAnalyse.Public.CommonStatus.Normal).ConfigureAwait(false);
            List<CompaniesDto> allCompanyDtos = ObjectMapper.Map<List<Companies>, List<CompaniesDto>>(allCompanies);
            List<SectionConfigsTestResponseDto> resultList = new List<SectionConfigsTestResponseDto>();
            foreach (Sections section in sections)
            {
                // Each section gets the same company list and the same request, including the
                // adjusted MatchesCount.
                SectionConfigsTestResponseDto result = await TestSingalSectionAsync(section.Id, section.Title, allCompanyDtos, input).ConfigureAwait(false);
                // A section with no matches or no data returns null and is left out, so the list
                // can be shorter than SectionIds.
                if (result != null)
                {
                    resultList.Add(result);
                }
            }
            return resultList;
        }

        /// <summary>
        /// Scores only the configs already saved for each section, without any draft.
        /// </summary>
        public virtual async Task<List<SectionConfigsTestResponseDto>> TestCurrentAsync(SectionConfigsTestCurrentRequestDto input)
        {
            if (input == null)
            {
                throw new ParameterValueErrorException("input");
            }
            // Uses the same fallback as TestAsync: zero or less becomes 60.
            input.MatchesCount = ((input.MatchesCount <= 0) ? 60 : input.MatchesCount);
            List<Sections> sections;
            // When SectionIds is null or empty, every section whose IsDeleted is false is tested.
            if (input.SectionIds != null && input.SectionIds.Any())
            {
                sections = await _sectionsRepository.GetListAsync(x => input.SectionIds.Contains(x.Id) && x.IsDeleted == false).ConfigureAwait(false);
            }
            else
            {
                sections = await _sectionsRepository.GetListAsync(x => x.IsDeleted == false).ConfigureAwait(false);
            }
            if (sections == null || !sections.Any())
            {
                // When no section is found, the method returns null rather than an empty list or
                // an exception.
                return null;
            }
            List<Companies> allCompanies = await _companiesRepository.GetListAsync(x => x.Status == SportAnalyse.Public.CommonStatus.Normal).ConfigureAwait(false);
            List<CompaniesDto> allCompanyDtos = ObjectMapper.Map<List<Companies>, List<CompaniesDto>>(allCompanies);
            List<SectionConfigsTestResponseDto> resultList = new List<SectionConfigsTestResponseDto>();
            foreach (Sections section in sections)
            {
                // Config is null, so TestSingalSectionAsync skips draft scoring and only saved
                // configs produce company results. CompanyIds is left unset because only the draft
                // path reads it.
                SectionConfigsTestRequestDto request = new SectionConfigsTestRequestDto
                {
                    MatchesCount = input.MatchesCount,
                    Config = null,
                    Type = input.Type
                };
                SectionConfigsTestResponseDto result = await TestSingalSectionAsync(section.Id, section.Title, allCompanyDtos, request).ConfigureAwait(false);
                if (result != null)
                {
                    resultList.Add(result);
                }
            }
            return resultList;
        }

        /// <summary>
        /// Builds the response for one section with a single Types entry for input.Type. It returns
        /// null when the section has no joined matches or no data rows.
        /// </summary>
        public virtual async Task<SectionConfigsTestResponseDto> TestSingalSectionAsync(
          Guid sectionId, string sectionTitle, List<CompaniesDto> allCompanyDtos, SectionConfigsTestRequestDto input)
        {
            // Both queryables feed one composed query below, and nothing is fetched until ToList
            // runs.
            IQueryable<Matches> matchesQueryable = await _matchesRepository.GetQueryableAsync().ConfigureAwait(false);
            IQueryable<MatchDatas> matchDatasQueryable = await _matchDatasRepository.GetQueryableAsync().ConfigureAwait(false);
            
            // The inner join repeats a match once for each of its data rows, and the descending
            // StartDate order puts the newest first.
            IQueryable<Matches> query = from match in matchesQueryable
                                        join matchData in matchDatasQueryable on match.Id equals matchData.MatchId
                                        where match.SectionId == sectionId
                                        orderby match.StartDate descending
                                        select match;
            
            // The joined rows are brought into memory, then deduplicated by Id keeping the first
            // of each, which keeps the newest-first order before Take. Three matches with 4, 2 and
            // 5 data rows give 11 rows and 3 distinct matches; with MatchesCount 2, the two newest
            // remain.
            List<Matches> matches = query
                .ToList()
                .DistinctBy(x => x.Id)
                .Take(input.MatchesCount)
                .ToList();
            
            // A section with no match that has data yields null, and the callers drop it.
            if (!matches.Any())
            {
                return null;
            }
            
            // 使用 AutoMapper 进行实体到 DTO 的转换
            List<MatchesDto> matcheDtos = ObjectMapper.Map<List<Matches>, List<MatchesDto>>(matches);
            
            // 获取比赛ID列表
            List<Guid> matchIds = matches.Select(x => x.Id).ToList();
            // The rows are loaded again by match id, so they cover every company and type of those
            // matches; filtering by company and type happens later.
            List<MatchDatas> datas = await _matchDatasRepository.GetListAsync(x => matchIds.Contains(x.MatchId)).ConfigureAwait(false);
            
            // Empty data also returns null, so callers treat it like a section with no matches.
            if (!datas.Any())
            {
                return null;
            }
            
            // 转换数据数据
            List<MatchDatasDto> matchDatas = ObjectMapper.Map<List<MatchDatas>, List<MatchDatasDto>>(datas);
            
            // Saved configs of all types and companies for the section are read once and then
            // searched per company inside the loop.
            List<SectionConfigs> typeConfigs = await _sectionConfigsRepository.GetListAsync(x => x.SectionId == sectionId && x.IsDeleted == false).ConfigureAwait(false);
            
            SectionConfigsTestResponseDto resultResponseDto = new SectionConfigsTestResponseDto();
            resultResponseDto.Section = new SectionConfigsTestResponseDtoSection
            {
                Id = sectionId,
                Title = sectionTitle
            };
            resultResponseDto.Types = new List<SectionConfigsTestResponseDtoType>();
            // Only the requested type is scored, so Types holds exactly one entry.
            PlayType type = input.Type;
            SectionConfigsTestResponseDtoType typeResultDto = new SectionConfigsTestResponseDtoType
            {
                Type = type,
                CompanyResults = new List<SectionConfigsTestResponseDtoTypeResult>()
            };
            // The section's sport, read once, chooses the routine for saved configs below.
            Sports sport = await _sportsRepository.FirstOrDefaultAsync(x => x.Id == matcheDtos[0].SportId).ConfigureAwait(false);
            // Each company can add up to two entries: one for the draft Config, tagged Selected or
            // Unselected, and one for its saved config of this type, tagged Use.
            foreach (CompaniesDto company in allCompanyDtos)
            {
                // The draft entry is left out when CalculationRightTotalMatchCount finds no rows
                // for this company and type, or finds no sport.
                if (input.Config != null)
                {
                    SectionConfigsTestResponseDtoTypeResult typeResult = await CalculationRightTotalMatchCount(company, input.CompanyIds, matcheDtos, matchDatas, type, sectionId, input.Config).ConfigureAwait(false);
                    if (typeResult != null)
                    {
                        typeResultDto.CompanyResults.Add(typeResult);
                    }
                }
                // 获取用户在使用的配置数据
                if (typeConfigs.Any())
                {
                    // Only the first saved config for this company and type is scored.
                    SectionConfigs typeConfig = typeConfigs.FirstOrDefault(x => x.Type == type && x.CompanyId == company.Id);
                    if (typeConfig != null)
                    {
                        // 记录日志
                        _logger.LogInformation("input.Config:" + JsonHelper.SerializeObject(input.Config));
                        // These lines are logged at Information level once for each company that
                        // has a saved config, in each section tested.
                        _logger.LogInformation("typeConfig.Config:" + typeConfig.Config);

                        // 计算使用配置结果
                        SectionConfigsConfig config = JsonHelper.Deserialize<SectionConfigsConfig>(typeConfig.Config);

                        // 记录日志
                        _logger.LogInformation("input.Config:" + JsonHelper.SerializeObject(config));

                        // The filter is the same one CalculationRightTotalMatchCount applies, so
                        // the saved config sees the same rows as the draft. Unlike the draft path,
                        // an empty selection still adds an entry with zero counts.
                        List<MatchDatasDto> data = (from x in matchDatas
                                                    where x.SectionId == sectionId && x.CompanyId == company.Id && x.Type == type
                                                    select x).ToList();
                        // The saved config is scored with the basketball or football routine by
                        // sport code, as the draft is. An empty company list is passed with isUsing
                        // set to true, so the entry is tagged Use.
                        SectionConfigsTestResponseDtoTypeResult typeResult = sport?.Code.ToLower() == "basketball"
                            ? await BasketballCalculationRightCount(company, new List<Guid>(), matcheDtos, data, type, config, true).ConfigureAwait(false)
                            : await CalculationRightCount(company, new List<Guid>(), matcheDtos, data, type, config, true).ConfigureAwait(false);
                        // Both routines return their result object on every path shown, so an
                        // entry is added here for each company with a saved config.
                        typeResultDto.CompanyResults.Add(typeResult);
                    }
                }
            }
            // Entries are ranked by RightTotalProportion, highest first, with draft and saved
            // results of all companies mixed together.
            typeResultDto.CompanyResults = typeResultDto.CompanyResults.OrderByDescending(x => x.RightTotalProportion).ToList();
            resultResponseDto.Types.Add(typeResultDto);
            return resultResponseDto;
        }

        /// <summary>
        /// Scores the draft config for one company. It narrows the rows to this section, company
        /// and type, finds the sport from the first match, and hands over to that sport's routine.
        /// </summary>
        public virtual async Task<SectionConfigsTestResponseDtoTypeResult> CalculationRightTotalMatchCount(
          CompaniesDto company,
          List<Guid> companyIds,
          List<MatchesDto> matches,
          List<MatchDatasDto> matchDatas,
          PlayType type,
          Guid sectionId,
          SectionConfigsConfig config)
        {
            // An empty match list returns null before any lookup; TestSingalSectionAsync has
            // already returned before reaching such a case.
            if (!matches.Any())
            {
                return null;
            }
            List<MatchDatasDto> datas = (from x in matchDatas
                                         where x.SectionId == sectionId && x.CompanyId == company.Id && x.Type == type
                                         select x).ToList();
            // A company with no rows of this type in the section gets no draft entry at all,
            // rather than an entry with zero counts.
            if (!datas.Any())
            {
                return null;
            }
            // matches[0] is the newest match, and its sport is used for the whole section. A
            // missing sport returns null here, while the saved-config path in
            // TestSingalSectionAsync falls back to CalculationRightCount.
            Sports sport = await _sportsRepository.FirstOrDefaultAsync(x => x.Id == matches[0].SportId).ConfigureAwait(false);
            if (sport == null)
            {
                return null;
            }

            string code = sport.Code.ToLower();
            // Only basketball goes to BasketballCalculationRightCount; football and every other
            // code fall through to CalculationRightCount.
            if (code != "football")
            {
                if (code == "basketball")
                {
                    return await BasketballCalculationRightCount(company, companyIds, matches, datas, type, config).ConfigureAwait(false);
                }
            }
            return await CalculationRightCount(company, companyIds, matches, datas, type, config).ConfigureAwait(false);
        }

        /// <summary>
        /// Counts outcomes for one company over the given data rows and returns the counters. It
        /// returns an object even when no row counts, and it skips a row rather than failing when
        /// the row's match is missing, its date list is empty or its type is not handled.
        /// </summary>
        public virtual async Task<SectionConfigsTestResponseDtoTypeResult> CalculationRightCount(
          CompaniesDto company,
          List<Guid> companyIds,
          List<MatchesDto> matcheDtos,
          List<MatchDatasDto> datas,
          PlayType type,
          SectionConfigsConfig config,
          bool isUsing = false)
        {
            // The tag is Use for a saved config. Otherwise it is Selected when the company is in
            // companyIds, and Unselected when it is not.
            SectionConfigsTestResponseDtoTypeResult typeResultDto = new SectionConfigsTestResponseDtoTypeResult
            {
                Company = new SectionConfigsTestResponseDtoCompany
                {
                    Id = company.Id,
                    Title = company.Title,
                    Type = (isUsing ? TestConfigCompanyType.Use : (companyIds.Contains(company.Id) ? TestConfigCompanyType.Selected : TestConfigCompanyType.Unselected))
                }
            };
            foreach (MatchDatasDto data in datas)
            {
                // Rows whose match is not in matcheDtos are skipped.
                MatchesDto matchDto = matcheDtos.FirstOrDefault(x => x.Id == data.MatchId);
                if (matchDto == null)
                {
                    continue;
                }
                string format = "yyyyMMddHHmm";
                DateTime startTime = DateTime.MinValue;
                // The text of StartDate is read as a twelve-digit value in year, month, day, hour,
                // minute order. The returned bool is ignored, and when parsing fails startTime is
                // DateTime.MinValue.
                DateTime.TryParseExact(matchDto.StartDate.ToString(), format, CultureInfo.InvariantCulture, DateTimeStyles.None, out startTime);
                // The list is derived from the config and the start time; its second and third
                // entries are passed as the two time arguments of each result call below.
                List<DateTime> dateTimeList = _matchSummaryDatasAdminAppService.MatchDataSummaryDealDateTimes(config, startTime);
                if (dateTimeList == null || !dateTimeList.Any())
                {
                    continue;
                }
                // The nesting routes PlayType3 to the outer else, PlayType1 to the inner else, and
                // PlayType2 past both blocks to the code after them. Every other type goes to
                // continue.
                if (type != PlayType.PlayType3)
                {
                    if (type != PlayType.PlayType1)
                    {
                        if (type != PlayType.PlayType2)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // Each row's Data is JSON holding lists of strings; an empty outer list
                        // means there is nothing to score.
                        List<List<string>> dataRangQiuList = JsonHelper.Deserialize<List<List<string>>>(data.Data);
                        if (!dataRangQiuList.Any())
                        {
                            continue;
                        }
                        // The raw result is serialized to JSON and passed to the deal call, and
                        // only the flags that call returns are counted.
                        PlayType5DataDto rangQiuResult = await _matchSummaryDatasAdminAppService.LinChangRangQiuResult(matchDto, dataRangQiuList, dateTimeList[1], dateTimeList[2]).ConfigureAwait(false);
                        PlayType5DataDto rangQiuDealResult = await _matchSummaryDatasAdminAppService.LinChangRangQiuResultDataDeal(matchDto, JsonHelper.SerializeObject(rangQiuResult)).ConfigureAwait(false);
                        if (rangQiuDealResult == null)
                        {
                            continue;
                        }
                        // Each flag is tested on its own, so one row can raise several counters.
                        // HaveResult, IsRight, IsThreeStar and IsThreeStarRight all true add one
                        // each to TotalMatchCount, RightTotalMatchCount, ThreeStarMatchCount and
                        // RightThreeStarMatchCount.
                        if (rangQiuDealResult.HaveResult)
                        {
                            typeResultDto.TotalMatchCount++;
                        }
                        if (rangQiuDealResult.IsRight)
                        {
                            typeResultDto.RightTotalMatchCount++;
                        }
                        if (rangQiuDealResult.IsZeroStar)
                        {
                            typeResultDto.ZeroStarMatchCount++;
                        }
                        if (rangQiuDealResult.IsOneStar)
                        {
                            typeResultDto.OneStarMatchCount++;
                        }
                        if (rangQiuDealResult.IsTwoStar)
                        {
                            typeResultDto.TwoStarMatchCount++;
                        }
                        if (rangQiuDealResult.IsThreeStar)
                        {
                            typeResultDto.ThreeStarMatchCount++;
                        }
                        if (rangQiuDealResult.IsFourStar)
                        {
                            typeResultDto.FourStarMatchCount++;
                        }
                        if (rangQiuDealResult.IsFiveStar)
                        {
                            typeResultDto.FiveStarMatchCount++;
                        }
                        if (rangQiuDealResult.IsZeroStarRight)
                        {
                            typeResultDto.RightZeroStarMatchCount++;
                        }
                        if (rangQiuDealResult.IsOneStarRight)
                        {
                            typeResultDto.RightOneStarMatchCount++;
                        }
                        if (rangQiuDealResult.IsTwoStarRight)
                        {
                            typeResultDto.RightTwoStarMatchCount++;
                        }
                        if (rangQiuDealResult.IsThreeStarRight)
                        {
                            typeResultDto.RightThreeStarMatchCount++;
                        }
                        if (rangQiuDealResult.IsFourStarRight)
                        {
                            typeResultDto.RightFourStarMatchCount++;
                        }
                        // The negated check and the continue after the increment both end this
                        // row; the only difference between them is the last counter.
                        if (!rangQiuDealResult.IsFiveStarRight)
                        {
                            continue;
                        }
                        typeResultDto.RightFiveStarMatchCount++;
                        continue;
                    }
                }
                else
                {
                    // In this PlayType3 branch, the raw result is checked for null before the deal
                    // call.
                    List<List<string>> dataPingFuList = JsonHelper.Deserialize<List<List<string>>>(data.Data);
                    if (!dataPingFuList.Any())
                    {
                        continue;
                    }

                    PlayType5DataDto shengPingFuResult = await _matchSummaryDatasAdminAppService.LinChangShengPingFuResult(matchDto, dataPingFuList, dateTimeList[1], dateTimeList[2]).ConfigureAwait(false);
                    if (shengPingFuResult == null)
                    {
                        continue;
                    }
                    PlayType5DataDto shengPingFuDealResult = await _matchSummaryDatasAdminAppService.LinChangShengPingFuResultDataDeal(matchDto, JsonHelper.SerializeObject(shengPingFuResult)).ConfigureAwait(false);
                    if (shengPingFuDealResult == null)
                    {
                        continue;
                    }
                    // The counters follow the same flag-by-flag rule as the PlayType1 branch.
                    if (shengPingFuDealResult.HaveResult)
                    {
                        typeResultDto.TotalMatchCount++;
                    }
                    if (shengPingFuDealResult.IsRight)
                    {
                        typeResultDto.RightTotalMatchCount++;
                    }
                    if (shengPingFuDealResult.IsZeroStar)
                    {
                        typeResultDto.ZeroStarMatchCount++;
                    }
                    if (shengPingFuDealResult.IsOneStar)
                    {
                        typeResultDto.OneStarMatchCount++;
                    }
                    if (shengPingFuDealResult.IsTwoStar)
                    {
                        typeResultDto.TwoStarMatchCount++;
                    }
                    if (shengPingFuDealResult.IsThreeStar)
                    {
                        typeResultDto.ThreeStarMatchCount++;
                    }
                    if (shengPingFuDealResult.IsFourStar)
                    {
                        typeResultDto.FourStarMatchCount++;
                    }
                    if (shengPingFuDealResult.IsFiveStar)
                    {
                        typeResultDto.FiveStarMatchCount++;
                    }
                    if (shengPingFuDealResult.IsZeroStarRight)
                    {
                        typeResultDto.RightZeroStarMatchCount++;
                    }
                    if (shengPingFuDealResult.IsOneStarRight)
                    {
                        typeResultDto.RightOneStarMatchCount++;
                    }
                    if (shengPingFuDealResult.IsTwoStarRight)
                    {
                        typeResultDto.RightTwoStarMatchCount++;
                    }
                    if (shengPingFuDealResult.IsThreeStarRight)
                    {
                        typeResultDto.RightThreeStarMatchCount++;
                    }
                    if (shengPingFuDealResult.IsFourStarRight)
                    {
                        typeResultDto.RightFourStarMatchCount++;
                    }
                    if (!shengPingFuDealResult.IsFiveStarRight)
                    {
                        continue;
                    }
                    typeResultDto.RightFiveStarMatchCount++;
                    continue;
                }
                // Reached only for PlayType2, because the other handled types end their branches
                // with continue above.
                List<List<string>> dataJinQiuList = JsonHelper.Deserialize<List<List<string>>>(data.Data);
                if (!dataJinQiuList.Any())
                {
                    continue;
                }
                // The same pattern applies: the raw result is serialized and the deal call decides
                // the flags.
                PlayType5DataDto jinQiuResult = await _matchSummaryDatasAdminAppService.LinChangJinQiuResult(matchDto, dataJinQiuList, dateTimeList[1], dateTimeList[2]).ConfigureAwait(false);
                PlayType5DataDto jinQiuDealResult = await _matchSummaryDatasAdminAppService.LinChangJinQiuResultDataDeal(matchDto, JsonHelper.SerializeObject(jinQiuResult)).ConfigureAwait(false);
                if (jinQiuDealResult == null)
                {
                    continue;
                }
                if (jinQiuDealResult.HaveResult)
                {
                    typeResultDto.TotalMatchCount++;
                }
                if (jinQiuDealResult.IsRight)
                {
                    typeResultDto.RightTotalMatchCount++;
                }
                if (jinQiuDealResult.IsZeroStar)
                {
                    typeResultDto.ZeroStarMatchCount++;
                }
                if (jinQiuDealResult.IsOneStar)
                {
                    typeResultDto.OneStarMatchCount++;
                }
                if (jinQiuDealResult.IsTwoStar)
                {
                    typeResultDto.TwoStarMatchCount++;
                }
                if (jinQiuDealResult.IsThreeStar)
                {
                    typeResultDto.ThreeStarMatchCount++;
                }
                if (jinQiuDealResult.IsFourStar)
                {
                    typeResultDto.FourStarMatchCount++;
                }
                if (jinQiuDealResult.IsFiveStar)
                {
                    typeResultDto.FiveStarMatchCount++;
                }
                if (jinQiuDealResult.IsZeroStarRight)
                {
                    typeResultDto.RightZeroStarMatchCount++;
                }
                if (jinQiuDealResult.IsOneStarRight)
                {
                    typeResultDto.RightOneStarMatchCount++;
                }
                if (jinQiuDealResult.IsTwoStarRight)
                {
                    typeResultDto.RightTwoStarMatchCount++;
                }
                if (jinQiuDealResult.IsThreeStarRight)
                {
                    typeResultDto.RightThreeStarMatchCount++;
                }
                if (jinQiuDealResult.IsFourStarRight)
                {
                    typeResultDto.RightFourStarMatchCount++;
                }
                if (!jinQiuDealResult.IsFiveStarRight)
                {
                    continue;
                }
                typeResultDto.RightFiveStarMatchCount++;
            }
            // Rows skipped above leave the counters as they were.
            return typeResultDto;
        }

        /// <summary>
        /// Follows CalculationRightCount row by row and counter by counter, but takes its results
        /// from the methods of the summary service whose names begin with Basketball.
        /// </summary>
        public virtual async Task<SectionConfigsTestResponseDtoTypeResult> BasketballCalculationRightCount(
          CompaniesDto company,
          List<Guid> companyIds,
          List<MatchesDto> matcheDtos,
          List<MatchDatasDto> datas,
          PlayType type,
          SectionConfigsConfig config,
          bool isUsing = false)
        {
            SectionConfigsTestResponseDtoTypeResult typeResultDto = new SectionConfigsTestResponseDtoTypeResult
            {
                Company = new SectionConfigsTestResponseDtoCompany
                {
                    Id = company.Id,
                    Title = company.Title,
                    Type = (isUsing ? TestConfigCompanyType.Use : (companyIds.Contains(company.Id) ? TestConfigCompanyType.Selected : TestConfigCompanyType.Unselected))
                }
            };
            // The checks at the top of the loop match CalculationRightCount: a missing match or an
            // empty date list skips the row.
            foreach (MatchDatasDto data in datas)
            {
                MatchesDto matchDto = matcheDtos.FirstOrDefault(x => x.Id == data.MatchId);
                if (matchDto == null)
                {
                    continue;
                }
                string format = "yyyyMMddHHmm";
                DateTime startTime = DateTime.MinValue;
                // The parse is the same: a failed parse leaves startTime at DateTime.MinValue and
                // the row still goes on to MatchDataSummaryDealDateTimes.
                DateTime.TryParseExact(matchDto.StartDate.ToString(), format, CultureInfo.InvariantCulture, DateTimeStyles.None, out startTime);
                List<DateTime> dateTimeList = _matchSummaryDatasAdminAppService.MatchDataSummaryDealDateTimes(config, startTime);
                if (dateTimeList == null || !dateTimeList.Any())
                {
                    continue;
                }
                // The routing is the same: PlayType3 goes to the outer else, PlayType1 to the
                // inner else, PlayType2 past both, and any other type to continue.
                if (type != PlayType.PlayType3)
                {
                    if (type != PlayType.PlayType1)
                    {
                        if (type != PlayType.PlayType2)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        List<List<string>> dataRangQiuList = JsonHelper.Deserialize<List<List<string>>>(data.Data);
                        if (!dataRangQiuList.Any())
                        {
                            continue;
                        }
                        // For PlayType1, both the result call and the deal call are the Basketball
                        // methods.
                        PlayType5DataDto rangQiuResult = await _matchSummaryDatasAdminAppService.BasketballLinChangRangQiuResult(matchDto, dataRangQiuList, dateTimeList[1], dateTimeList[2]).ConfigureAwait(false);
                        PlayType5DataDto rangQiuDealResult = await _matchSummaryDatasAdminAppService.BasketballLinChangRangQiuResultDataDeal(matchDto, JsonHelper.SerializeObject(rangQiuResult)).ConfigureAwait(false);
                        if (rangQiuDealResult == null)
                        {
                            continue;
                        }
                        if (rangQiuDealResult.HaveResult)
                        {
                            typeResultDto.TotalMatchCount++;
                        }
                        if (rangQiuDealResult.IsRight)
                        {
                            typeResultDto.RightTotalMatchCount++;
                        }
                        if (rangQiuDealResult.IsZeroStar)
                        {
                            typeResultDto.ZeroStarMatchCount++;
                        }
                        if (rangQiuDealResult.IsOneStar)
                        {
                            typeResultDto.OneStarMatchCount++;
                        }
                        if (rangQiuDealResult.IsTwoStar)
                        {
                            typeResultDto.TwoStarMatchCount++;
                        }
                        if (rangQiuDealResult.IsThreeStar)
                        {
                            typeResultDto.ThreeStarMatchCount++;
                        }
                        if (rangQiuDealResult.IsFourStar)
                        {
                            typeResultDto.FourStarMatchCount++;
                        }
                        if (rangQiuDealResult.IsFiveStar)
                        {
                            typeResultDto.FiveStarMatchCount++;
                        }
                        if (rangQiuDealResult.IsZeroStarRight)
                        {
                            typeResultDto.RightZeroStarMatchCount++;
                        }
                        if (rangQiuDealResult.IsOneStarRight)
                        {
                            typeResultDto.RightOneStarMatchCount++;
                        }
                        if (rangQiuDealResult.IsTwoStarRight)
                        {
                            typeResultDto.RightTwoStarMatchCount++;
                        }
                        if (rangQiuDealResult.IsThreeStarRight)
                        {
                            typeResultDto.RightThreeStarMatchCount++;
                        }
                        if (rangQiuDealResult.IsFourStarRight)
                        {
                            typeResultDto.RightFourStarMatchCount++;
                        }
                        if (!rangQiuDealResult.IsFiveStarRight)
                        {
                            continue;
                        }
                        typeResultDto.RightFiveStarMatchCount++;
                        continue;
                    }
                }
                else
                {
                    List<List<string>> dataPingFuList = JsonHelper.Deserialize<List<List<string>>>(data.Data);
                    if (!dataPingFuList.Any())
                    {
                        continue;
                    }

                    // Here the result step is the Basketball method, while the deal step is
                    // LinChangShengPingFuResultDataDeal, the same method CalculationRightCount
                    // calls.
                    PlayType5DataDto shengPingFuResult = await _matchSummaryDatasAdminAppService.BasketballLinChangShengPingFuResult(matchDto, dataPingFuList, dateTimeList[1], dateTimeList[2]).ConfigureAwait(false);
                    if (shengPingFuResult == null)
                    {
                        continue;
                    }

                    PlayType5DataDto shengPingFuDealResult = await _matchSummaryDatasAdminAppService.LinChangShengPingFuResultDataDeal(matchDto, JsonHelper.SerializeObject(shengPingFuResult)).ConfigureAwait(false);
                    if (shengPingFuDealResult == null)
                    {
                        continue;
                    }
                    if (shengPingFuDealResult.HaveResult)
                    {
                        typeResultDto.TotalMatchCount++;
                    }
                    if (shengPingFuDealResult.IsRight)
                    {
                        typeResultDto.RightTotalMatchCount++;
                    }
                    if (shengPingFuDealResult.IsZeroStar)
                    {
                        typeResultDto.ZeroStarMatchCount++;
                    }
                    if (shengPingFuDealResult.IsOneStar)
                    {
                        typeResultDto.OneStarMatchCount++;
                    }
                    if (shengPingFuDealResult.IsTwoStar)
                    {
                        typeResultDto.TwoStarMatchCount++;
                    }
                    if (shengPingFuDealResult.IsThreeStar)
                    {
                        typeResultDto.ThreeStarMatchCount++;
                    }
                    if (shengPingFuDealResult.IsFourStar)
                    {
                        typeResultDto.FourStarMatchCount++;
                    }
                    if (shengPingFuDealResult.IsFiveStar)
                    {
                        typeResultDto.FiveStarMatchCount++;
                    }
                    if (shengPingFuDealResult.IsZeroStarRight)
                    {
                        typeResultDto.RightZeroStarMatchCount++;
                    }
                    if (shengPingFuDealResult.IsOneStarRight)
                    {
                        typeResultDto.RightOneStarMatchCount++;
                    }
                    if (shengPingFuDealResult.IsTwoStarRight)
                    {
                        typeResultDto.RightTwoStarMatchCount++;
                    }
                    if (shengPingFuDealResult.IsThreeStarRight)
                    {
                        typeResultDto.RightThreeStarMatchCount++;
                    }
                    if (shengPingFuDealResult.IsFourStarRight)
                    {
                        typeResultDto.RightFourStarMatchCount++;
                    }
                    if (!shengPingFuDealResult.IsFiveStarRight)
                    {
                        continue;
                    }
                    typeResultDto.RightFiveStarMatchCount++;
                    continue;
                }
                // Reached only for PlayType2; both calls below are the Basketball methods.
                List<List<string>> dataJinQiuList = JsonHelper.Deserialize<List<List<string>>>(data.Data);
                if (!dataJinQiuList.Any())
                {
                    continue;
                }
                PlayType5DataDto jinQiuResult = await _matchSummaryDatasAdminAppService.BasketballLinChangJinQiuResult(matchDto, dataJinQiuList, dateTimeList[1], dateTimeList[2]).ConfigureAwait(false);
                PlayType5DataDto jinQiuDealResult = await _matchSummaryDatasAdminAppService.BasketballLinChangJinQiuResultDataDeal(matchDto, JsonHelper.SerializeObject(jinQiuResult)).ConfigureAwait(false);
                if (jinQiuDealResult == null)
                {
                    continue;
                }
                if (jinQiuDealResult.HaveResult)
                {
                    typeResultDto.TotalMatchCount++;
                }
                if (jinQiuDealResult.IsRight)
                {
                    typeResultDto.RightTotalMatchCount++;
                }
                if (jinQiuDealResult.IsZeroStar)
                {
                    typeResultDto.ZeroStarMatchCount++;
                }
                if (jinQiuDealResult.IsOneStar)
                {
                    typeResultDto.OneStarMatchCount++;
                }
                if (jinQiuDealResult.IsTwoStar)
                {
                    typeResultDto.TwoStarMatchCount++;
                }
                if (jinQiuDealResult.IsThreeStar)
                {
                    typeResultDto.ThreeStarMatchCount++;
                }
                if (jinQiuDealResult.IsFourStar)
                {
                    typeResultDto.FourStarMatchCount++;
                }
                if (jinQiuDealResult.IsFiveStar)
                {
                    typeResultDto.FiveStarMatchCount++;
                }
                if (jinQiuDealResult.IsZeroStarRight)
                {
                    typeResultDto.RightZeroStarMatchCount++;
                }
                if (jinQiuDealResult.IsOneStarRight)
                {
                    typeResultDto.RightOneStarMatchCount++;
                }
                if (jinQiuDealResult.IsTwoStarRight)
                {
                    typeResultDto.RightTwoStarMatchCount++;
                }
                if (jinQiuDealResult.IsThreeStarRight)
                {
                    typeResultDto.RightThreeStarMatchCount++;
                }
                if (jinQiuDealResult.IsFourStarRight)
                {
                    typeResultDto.RightFourStarMatchCount++;
                }
                if (!jinQiuDealResult.IsFiveStarRight)
                {
                    continue;
                }
                typeResultDto.RightFiveStarMatchCount++;
            }
            // The counters gathered over every data row that was not skipped are returned.
            return typeResultDto;
        }
    }
}
