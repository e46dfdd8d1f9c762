/*
 * Administers per-section configuration records, each keyed by section, play type and company and
 * carrying a JSON config string. The paging query left-joins records to sections and companies,
 * filters by a keyword, counts, then orders and pages before mapping to DTOs. InsertAsync upserts
 * one record per company entry: the manager builds or changes the entity and the repository then
 * persists it. The lookups by id, by section and play type, or by section throw a not-found error
 * instead of returning empty results. InsertAsync and UpdateAsync rethrow any failure as a
 * UserFriendlyException that carries only the original message.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Content;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.Helper;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.SportAnalyse.Enum;
using QuaviNia.XTime.SportAnalyse.Sport.Admin.Dtos;
using QuaviNia.XTime.SportAnalyse.Sport.Manager;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// The ASP.NET Core Authorize attribute on the class applies to every method, so each call
    /// needs an authenticated user.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize]
    public class SectionConfigMultyAdminAppService : SportAnalyseAppService, ISectionConfigMultyAdminAppService
    {
        /// <summary>
        /// The config repository is read or written by every public method here.
        /// </summary>
        private readonly ISectionConfigMultyRepository _sectionConfigMultyRepository;
        /// <summary>
        /// The manager shapes new or changed entities from serialized JSON, and the repository
        /// saves them afterwards, so both steps are needed.
        /// </summary>
        private readonly SectionConfigMultyManager _sectionConfigMultyManager;
        private readonly ICompaniesRepository _companiesRepository;
        private readonly ISectionsRepository _sectionsRepository;
        private readonly IMatchesRepository _matchesRepository;
        private readonly IMatchDatasRepository _matchDatasRepository;
        private readonly IMatchSummaryDatasAdminAppService _matchSummaryDatasAdminAppService;
        private readonly ILogger<SectionConfigMultyAdminAppService> _logger;


        public SectionConfigMultyAdminAppService(ISectionConfigMultyRepository sectionConfigsRepository,
            SectionConfigMultyManager sectionConfigMultyManager,
            ICompaniesRepository companiesRepository,
            ISectionsRepository sectionsRepository,
            IMatchesRepository matchesRepository,
            IMatchDatasRepository matchDatasRepository,
            IMatchSummaryDatasAdminAppService matchSummaryDatasAdminAppService,
            ILogger<SectionConfigMultyAdminAppService> logger)
        {
            _sectionConfigMultyRepository = sectionConfigsRepository;
            _sectionConfigMultyManager = sectionConfigMultyManager;
            _companiesRepository = companiesRepository;
            _sectionsRepository = sectionsRepository;
            _matchesRepository = matchesRepository;
            _matchDatasRepository = matchDatasRepository;
            _matchSummaryDatasAdminAppService = matchSummaryDatasAdminAppService;
            _logger = logger;
        }

        /// <summary>
        /// 根据关键字获取联赛配置分页
        /// </summary>
        /// <param name="input">请求参数，关键字，起始数量，结束数量。更新时</param>
        /// <returns></returns>
        public virtual async Task<PagedResultDto<SectionConfigMultyPageDto>> GetPageAsync(SectionConfigMultyPageRequestDto input)
        {
            // These are deferred IQueryable sources, so no database work happens until CountAsync
            // or ToListAsync runs.
            var query = await _sectionConfigMultyRepository.GetQueryableAsync()
                .ConfigureAwait(false);
            var section = await _sectionsRepository.GetQueryableAsync()
                .ConfigureAwait(false);
            var company = await _companiesRepository.GetQueryableAsync()
                 .ConfigureAwait(false);
            // The left joins keep config rows whose section or company is missing, leaving b or c
            // null for those rows.
            var pagedQuery = from a in query
                             join b in section
                             on a.SectionId equals b.Id into ab
                             from b in ab.DefaultIfEmpty()
                             join c in company
                             on a.CompanyId equals c.Id into bc
                             from c in bc.DefaultIfEmpty()
                             select new
                             {
                                 a,
                                 b,
                                 c
                             };

            // The filter applies only when SectionName is non-blank, and a row stays if the
            // keyword occurs in any listed section or company name.
            var querySectionFilter = pagedQuery
                .WhereIf(!input.SectionName.IsNullOrWhiteSpace(),
                x => x.b.AliasName.Contains(input.SectionName) || x.b.ShortName.Contains(input.SectionName) || x.b.ShortName.Contains(input.SectionName) || x.c.AliasName.Contains(input.SectionName) || x.c.ShortName.Contains(input.SectionName));
            // The count is taken before Skip/Take, so TotalCount covers every filtered row rather
            // than just one page.
            var dataCount = await AsyncExecuter.CountAsync(querySectionFilter);
            // Ordering by company, then by section descending, fixes the page order; with
            // SkipCount 20 and MaxResultCount 10 this returns rows 21 to 30.
            var dataPageList = await AsyncExecuter.ToListAsync(querySectionFilter
               .OrderBy(x => x.a.CompanyId)
               .ThenByDescending(x => x.a.SectionId)
               .Skip(input.SkipCount)
               .Take(input.MaxResultCount));
            var sectionDtos = dataPageList
                  .Select(p =>
                  {
                      // The null-conditional access yields null names when the left join found no
                      // section or company.
                      var sectionDto = new SectionConfigMultyPageDto(p.a.Id, p.b?.AliasName, p.c?.AliasName, p.a.Type, p.a.Config);
                      return sectionDto;
                  }).ToList();
            var result = new PagedResultDto<SectionConfigMultyPageDto>()
            {
                TotalCount = dataCount,
                Items = sectionDtos
            };
            return result;
        }

        /// <summary>
        /// 插入或者更新联赛配置
        /// </summary>
        /// <param name="input">参数，联赛id和配置信息json字符</param>
        /// <returns></returns>
        public virtual async Task InsertAsync(SectionConfigMultyCreateDto input)
        {
            try
            {
                // The checks run before any database work, so bad input writes nothing.
                if (input.SectionId == Guid.Empty)
                {
                    throw new ParameterValueErrorException("SectionId");
                }
                // IsDefined rejects integers cast to PlayType that match no named member, such as
                // (PlayType)999.
                var check = System.Enum.IsDefined(typeof(PlayType), input.Type);
                if (!check)
                {
                    throw new ParameterValueErrorException("Type");
                }
                if (!input.Configs.Any())
                {
                    throw new ParameterValueErrorException("Configs");
                }
                // Each entry is matched on section, type and its own company. For entries for
                // companies A and B where only A's record exists, A is updated and B is inserted.
                foreach (var config in input.Configs)
                {
                    var model = await _sectionConfigMultyRepository.FirstOrDefaultAsync(x => x.SectionId == input.SectionId && x.Type == input.Type && x.CompanyId == config.CompanyId)
                    .ConfigureAwait(false);
                    if (model is not null)
                    {
                        // An existing record only gets its JSON config replaced; its section, type
                        // and company stay as matched.
                        model = await _sectionConfigMultyManager.UpdateAsync(model,
                       JsonHelper.SerializeObject(config.Config)).ConfigureAwait(false);
                        // With autoSave: true, the repository is asked to save each record at once
                        // instead of at the end.
                        model = await _sectionConfigMultyRepository.UpdateAsync(model, autoSave: true).ConfigureAwait(false);
                    }
                    else
                    {
                        // A new record is stamped with the current tenant id together with the
                        // section, type and company from the input.
                        model = await _sectionConfigMultyManager.CreateAsync(
                      CurrentTenant.Id,
                      input.SectionId,
                      input.Type,
                       config.CompanyId,
                      JsonHelper.SerializeObject(config.Config)).ConfigureAwait(false);
                        model = await _sectionConfigMultyRepository.InsertAsync(model, autoSave: true).ConfigureAwait(false);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception, validation ones included, is turned into a
                // UserFriendlyException carrying only the message; the original exception type is
                // not passed on.
                throw new UserFriendlyException(ex.Message);
            }
        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual async Task<SectionConfigMultyDto> SelectAsync(Guid id)
        {
            // A missing id raises DataNotExistsErrorException rather than returning null.
            var config = await _sectionConfigMultyRepository
                .FirstOrDefaultAsync(x => x.Id == id)
                .ConfigureAwait(false);
            if (config is null)
            {
                throw new DataNotExistsErrorException(nameof(SectionConfigMulty));
            }
            var dto = ObjectMapper.Map<SectionConfigMulty, SectionConfigMultyDto>(config);
            return dto;
        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="sectionId"></param>
        /// <param name="playType"></param>
        /// <returns></returns>
        public virtual async Task<SectionConfigMultyDto> SelectAsync(Guid sectionId, PlayType playType)
        {
            // This matches on section and type only, so when several companies have records it
            // returns whichever row comes first, with no ordering applied.
            var config = await _sectionConfigMultyRepository
                .FirstOrDefaultAsync(x => x.SectionId == sectionId && x.Type == playType)
                .ConfigureAwait(false);
            if (config is null)
            {
                throw new DataNotExistsErrorException(nameof(SectionConfigMulty));
            }
            var dto = ObjectMapper.Map<SectionConfigMulty, SectionConfigMultyDto>(config);
            return dto;
        }

        /// <summary>
        /// Returns every record of the section across types and companies, mapped as a list.
        /// </summary>
        public virtual async Task<List<SectionConfigMultyDto>> SelectAsync(SectionConfigBySectionRequestDto input)
        {
            var configs = await _sectionConfigMultyRepository
                .GetListAsync(x => x.SectionId == input.SectionId)
                .ConfigureAwait(false);
            // An empty result is reported as not-found instead of returning an empty list.
            if (!configs.Any())
            {
                throw new DataNotExistsErrorException(nameof(SectionConfigMulty));
            }
            var dtos = ObjectMapper.Map<List<SectionConfigMulty>, List<SectionConfigMultyDto>>(configs);
            return dtos;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">id</param>
        /// <returns></returns>
        public virtual async Task DeleteAsync(Guid id)
        {
            // Deletion goes straight to the repository by id, without the existence check used by
            // UpdateAsync and the lookups.
            await _sectionConfigMultyRepository
                .DeleteAsync(id)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="input">input:config配置信息</param>
        /// <returns></returns>
        public virtual async Task UpdateAsync(Guid id, SectionConfigMultyUpdateDto input)
        {
            try
            {
                // The record is loaded by id first so the manager works on the tracked entity.
                var config = await _sectionConfigMultyRepository.FirstOrDefaultAsync(x => x.Id == id)
                .ConfigureAwait(false);
                if (config is null)
                {
                    throw new DataNotExistsErrorException(nameof(SectionConfigMulty));
                }
                // Only the JSON config changes; input.Config is serialized the same way
                // InsertAsync serializes each entry.
                config = await _sectionConfigMultyManager.UpdateAsync(config,
                    JsonHelper.SerializeObject(input.Config)).ConfigureAwait(false);
                config = await _sectionConfigMultyRepository.UpdateAsync(config).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // The not-found error thrown above is also wrapped here, so callers receive a
                // UserFriendlyException instead of DataNotExistsErrorException.
                throw new UserFriendlyException(ex.Message);
            }
        }
    }
}
