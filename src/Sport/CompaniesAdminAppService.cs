/*
 * Admin-side create, read, update, delete and paging of Companies records, open only to
 * authenticated callers via the Authorize attribute. Paging filters the repository queryable,
 * counts the matches, fetches one page and maps the entities to DTOs. Create and update pass the
 * input fields through CompaniesManager to build or change the entity before the repository
 * persists it. Update and single fetch first load by id and throw a not-exists error when nothing
 * matches, while delete forwards the id straight to the repository.
 */
using QuaviNia.XTime.SportAnalyse.Sport.Admin.Dtos;
using QuaviNia.XTime.SportAnalyse.Sport.Manager;
using QuaviNia.XTime.Site.Exceptions;
using Microsoft.AspNetCore.Authorization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Uow;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// 企业后台接口实现
    /// </summary>
    #region CompaniesAdminAppService
    [Authorize]
    public class CompaniesAdminAppService : SportAnalyseAppService, ICompaniesAdminAppService
    {
        /// <summary>
        /// The repository supplies queries and persistence, and the manager below builds or changes
        /// entities before they are saved.
        /// </summary>
        private readonly ICompaniesRepository _companiesRepository;
        private readonly CompaniesManager _companiesManager;
        #region snippet_ctor

        /// <summary>
        /// 企业后台接口实现
        /// </summary>
        public CompaniesAdminAppService(
            ICompaniesRepository companiesRepository,
            CompaniesManager companiesManager)
        {
            _companiesRepository = companiesRepository;
            _companiesManager = companiesManager;
        }
        #endregion

        #region 分页获取企业信息
        /// <summary>
        /// 分页获取企业信息
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual async Task<PagedResultDto<CompaniesPageResponseDto>> GetPageAsync(CompaniesPageRequestDto input)
        {
            var response = new PagedResultDto<CompaniesPageResponseDto>();
            var requestParam = new PagedAndSortedResultRequestDto();
            try
            {
                // Page size and skip offset are copied into an ABP paging request so that PageBy
                // can apply them after filtering.
                requestParam.MaxResultCount = input.PageSize;
                requestParam.SkipCount = input.GetSkipCount();

                // ChannelId is always matched, while each WhereIf adds its filter only when its
                // condition holds; for example, a SportId of Guid.Empty applies no sport filter.
                // Sorting by Sort descending puts higher Sort values first.
                var query = (await _companiesRepository.GetQueryableAsync())
                    .Where(x => input.ChannelId == x.ChannelId)
                    .WhereIf(input.SportId != null && input.SportId != Guid.Empty, x => input.SportId == x.SportId)
                    .WhereIf(input.Type != null, x => input.Type == x.Type)
                    .WhereIf(input.Status != null, x => input.Status == x.Status)
                    .WhereIf(!string.IsNullOrEmpty(input.Keyword), x => x.Title.Contains(input.Keyword))
                    .OrderByDescending(s => s.Sort);

                // The total is counted on the filtered query before paging, so it covers all
                // matches and not just the returned page.
                var totalCount = query.Count();
                var items = query.PageBy(requestParam).ToList();

                var result = ObjectMapper.Map<List<Companies>, List<CompaniesPageResponseDto>>(items);

                response = new PagedResultDto<CompaniesPageResponseDto>(totalCount, result);
            }
            catch (Exception ex)
            {
                // Any failure in the block is rethrown as a UserFriendlyException that carries
                // only the original message text.
                throw new Volo.Abp.UserFriendlyException(ex.Message);
            }
            return response;
        }
        #endregion

        #region 添加企业
        /// <summary>
        /// 添加企业
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual async Task<CompaniesCreateResponseDto> InsertAsync(CompaniesCreateRequestDto input)
        {
            // The manager builds the entity from the input fields; ChannelId is not among the
            // values passed here.
            Companies model = await _companiesManager.CreateAsync(input.SportId, input.Type, input.Title, input.Code, input.ICO, input.Thumb,
                input.Synopsis, input.Status, input.Sort, input.IsCollect);

            // The instance returned by the insert replaces the local one, so the mapping below
            // uses what the repository returned.
            model = await _companiesRepository.InsertAsync(model);

            var response = ObjectMapper.Map<Companies, CompaniesCreateResponseDto>(model);
            return response;
        }
        #endregion

        #region 修改企业
        /// <summary>
        /// 修改企业
        /// </summary>
        /// <param name="id"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual async Task<CompaniesCreateResponseDto> UpdateAsync(Guid id, CompaniesUpdateRequestDto input)
        {
            Companies model = await _companiesRepository.FirstOrDefaultAsync(x => x.Id == id);
            if (model == null)
            {
                // A missing id stops the update before the manager or repository is called.
                throw new DataNotExistsErrorException(nameof(model));
            }

            // Unlike creation, SportId is not passed, so this call cannot change the record's
            // sport.
            model = await _companiesManager.UpdateAsync(model, input.Type, input.Title, input.Code, input.ICO, input.Thumb,
                input.Synopsis, input.Status, input.Sort, input.IsCollect);

            model = await _companiesRepository.UpdateAsync(model);

            var response = ObjectMapper.Map<Companies, CompaniesCreateResponseDto>(model);
            return response;
        }
        #endregion

        #region 获取指定企业
        /// <summary>
        /// 获取指定企业
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual async Task<CompaniesDto> SelectAsync(Guid id)
        {
            // The same lookup-then-throw pattern as the update; the error carries the variable's
            // name.
            var sections = await _companiesRepository.FirstOrDefaultAsync(x => x.Id == id);
            if (sections == null)
            {
                throw new DataNotExistsErrorException(nameof(sections));
            }
            var dto = ObjectMapper.Map<Companies, CompaniesDto>(sections);
            return dto;
        }
        #endregion

        #region 删除指定ID的企业信息
        /// <summary>
        /// 删除指定ID的企业信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual async Task DeleteAsync(Guid id)
        {
            // There is no existence check here, unlike update and fetch, so a missing id is left
            // to the repository's own handling.
            await _companiesRepository.DeleteAsync(id);
        }
        #endregion
    }
    #endregion
}
