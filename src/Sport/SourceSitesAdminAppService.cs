/*
 * Admin CRUD for source site records, with the class behind an Authorize attribute. Paging filters
 * one channel's rows by optional status and title keyword and sorts them by Sort, highest first.
 * Create and update pass the request fields to SourceSitesManager, with Config serialized to a
 * JSON string, and then save the entity through the repository. Every result is mapped to a DTO
 * through ObjectMapper. Update and view throw DataNotExistsErrorException when no row has the
 * given id.
 */
using Castle.Components.DictionaryAdapter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.SportAnalyse.Sport;
using QuaviNia.XTime.SportAnalyse.Sport.Admin;
using QuaviNia.XTime.SportAnalyse.Sport.Admin.Dtos;
using QuaviNia.XTime.SportAnalyse.Sport.Manager;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.Helper;

#pragma warning disable CS1591, CS1573, CS1587
namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// 资源站 - 后台服务
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize]
    public class SourceSitesAdminAppService : SportAnalyseAppService, ISourceSitesAppService
    {
        /// <summary>
        /// The repository handles reading and saving, while the manager only builds or changes the
        /// entity before the repository saves it.
        /// </summary>
        private readonly ISourceSitesRepository _sourceSitesRepository;
        private readonly SourceSitesManager _sourceSitesManager;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="sourceSitesRepository"></param>
        /// <param name="sourceSitesManager"></param>
        public SourceSitesAdminAppService(
            ISourceSitesRepository sourceSitesRepository,
            SourceSitesManager sourceSitesManager
        )
        {
            _sourceSitesRepository = sourceSitesRepository;
            _sourceSitesManager = sourceSitesManager;
        }

        /// <summary>
        /// 分页
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual async Task<PagedResultDto<SourceSitesPageResponseDto>> GetPageAsync(SourceSitesPageRequestDto input)
        {
            PagedResultDto<SourceSitesPageResponseDto> result = new();
            // The page size becomes MaxResultCount and the skip count comes from the request's
            // GetSkipCount; PageBy reads both values.
            PagedAndSortedResultRequestDto requestDto = new();
            requestDto.MaxResultCount = input.PageSize;
            requestDto.SkipCount = input.GetSkipCount();

            // The channel filter always applies, but the status and keyword filters apply only
            // when those inputs are present. A keyword matches any part of Title.
            var query = (await _sourceSitesRepository.GetQueryableAsync())
                .Where(x => x.ChannelId == input.ChannelId)
                .WhereIf(input.Status.HasValue, s => s.Status == input.Status)
                .WhereIf(!string.IsNullOrEmpty(input.Keyword), s => s.Title.Contains(input.Keyword))
                .OrderByDescending(x => x.Sort);

            // Counting before PageBy makes the total cover every matching row rather than just the
            // current page. The count and the page are read as two separate synchronous queries.
            var total = query.Count();
            var data = query
                .PageBy(requestDto)
                .ToList();
            var dtos = ObjectMapper.Map<List<SourceSites>, List<SourceSitesPageResponseDto>>(data);
            result = new PagedResultDto<SourceSitesPageResponseDto>(total, dtos);
            return result;
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="input"></param>
        public virtual async Task<SourceSitesCreateResponseDto> InsertAsync(SourceSitesCreateRequestDto input)
        {
            // Config is serialized with JsonHelper before the manager gets it, so the entity
            // stores it as a string. ChannelId is given here only.
            var model = await _sourceSitesManager.CreateAsync(
                input.ChannelId, input.Title, input.Code, input.Synopsis, JsonHelper.SerializeObject(input.Config), input.Status, input.Sort);
            // The entity that the repository returns from the insert is the one mapped into the
            // response.
            model = await _sourceSitesRepository.InsertAsync(model);
            var response = ObjectMapper.Map<SourceSites, SourceSitesCreateResponseDto>(model);
            return response;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="id"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        /// <exception cref="DataNotExistsErrorException"></exception>
        public virtual async Task<SourceSitesCreateResponseDto> UpdateAsync(Guid id, SourceSitesUpdateRequestDto input)
        {
            // A missing id stops the update before the manager runs, raising the exception with
            // the name "sourceSites".
            var sourceSites = await _sourceSitesRepository.FirstOrDefaultAsync(x => x.Id == id);
            if (sourceSites == null)
            {
                throw new DataNotExistsErrorException(nameof(sourceSites));
            }

            // ChannelId is not among these arguments, so this call never changes the channel that
            // was set at creation.
            sourceSites = await _sourceSitesManager.UpdateAsync(
                    sourceSites, input.Title, input.Code, input.Synopsis, JsonHelper.SerializeObject(input.Config), input.Status, input.Sort);
            sourceSites = await _sourceSitesRepository.UpdateAsync(sourceSites);

            // Update returns the same response DTO type as create.
            SourceSitesCreateResponseDto response = ObjectMapper.Map<SourceSites, SourceSitesCreateResponseDto>(sourceSites);
            return response;
        }

        /// <summary>
        /// 查看
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        /// <exception cref="DataNotExistsErrorException"></exception>
        public virtual async Task<SourceSitesDto> SelectAsync(Guid id)
        {
            // The lookup and not-found behaviour are the same as in UpdateAsync.
            var sourceSites = await _sourceSitesRepository.FirstOrDefaultAsync(x => x.Id == id);
            if (sourceSites == null)
            {
                throw new DataNotExistsErrorException(nameof(sourceSites));
            }

            SourceSitesDto dto = ObjectMapper.Map<SourceSites, SourceSitesDto>(sourceSites);
            return dto;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual async Task DeleteAsync(Guid id)
        {
            // Unlike update and view, delete does not check first that the id exists.
            await _sourceSitesRepository.DeleteAsync(id);
        }
    }
}
