/*
 * Admin create, read, update, delete and paging for season rounds, open only to authenticated
 * callers. Paging filters rounds by season and returns them newest-first by Sort, together with a
 * total count. Create and update follow a fixed order: the manager builds or changes the entity
 * first, and only then does the repository write it. Single-item lookups throw
 * DataNotExistsErrorException when no row matches the id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.SportAnalyse.Sport.Admin.Dtos;
using QuaviNia.XTime.SportAnalyse.Sport.Manager;

namespace QuaviNia.XTime.SportAnalyse.Sport
{
    /// <summary>
    /// With no policy or role named, any authenticated caller can reach every method here.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize]
    public class SectionSeasonRoundsAdminAppService : SportAnalyseAppService, ISectionSeasonRoundsAdminAppService
    {
        private readonly ISectionSeasonRoundsRepository _sectionSeasonRoundsRepository;
        /// <summary>
        /// The manager only shapes entities; all reads and writes go through the repository.
        /// </summary>
        private readonly SectionSeasonRoundsManager _sectionSeasonRoundsManager;

        public SectionSeasonRoundsAdminAppService(
            ISectionSeasonRoundsRepository sectionSeasonRoundsRepository,
            SectionSeasonRoundsManager sectionSeasonRoundsManager)
            : base()
        {
            _sectionSeasonRoundsRepository = sectionSeasonRoundsRepository;
            _sectionSeasonRoundsManager = sectionSeasonRoundsManager;
        }

        /// <summary>
        /// Filters to input.SeasonId and orders by Sort descending, so the highest Sort comes
        /// first.
        /// </summary>
        public virtual async Task<PagedResultDto<SectionSeasonRoundsPageResponseDto>>
            GetPageAsync(SectionSeasonRoundsPageRequestDto input)
        {
            var response = new PagedResultDto<SectionSeasonRoundsPageResponseDto>();
            var requestDto = new PagedAndSortedResultRequestDto();

            requestDto.MaxResultCount = input.PageSize;
            // How the skip is derived from the page number lives in GetSkipCount on the request
            // dto.
            requestDto.SkipCount = input.GetSkipCount();

            var sectionSeasonRoundsQueryable = await _sectionSeasonRoundsRepository.GetQueryableAsync();
            var query = sectionSeasonRoundsQueryable
                .Where(rounds => rounds.SeasonId == input.SeasonId)
                .OrderByDescending(rounds => rounds.Sort);

            // The count is taken on the filtered but unpaged query, so TotalCount covers every
            // round of the season and not just this page; this runs as a separate query from the
            // page fetch.
            var count = query.Count();
            // PageBy applies SkipCount and then MaxResultCount; with a skip of 20 and a size of 10
            // it returns the 21st to 30th rounds in descending Sort order.
            var list = query.PageBy(requestDto).ToList();
            var dtos = ObjectMapper.Map<List<SectionSeasonRounds>, List<SectionSeasonRoundsPageResponseDto>>(list);

            response = new PagedResultDto<SectionSeasonRoundsPageResponseDto>(count, dtos);
            return response;
        }

        /// <summary>
        /// The manager builds the entity from the input fields before the repository inserts it;
        /// the response is mapped from the entity the insert returns.
        /// </summary>
        public virtual async Task<SectionSeasonRoundsCreateResponseDto> InsertAsync(SectionSeasonRoundsCreateRequestDto input)
        {
            // 创建模型
            var model = await _sectionSeasonRoundsManager.CreateAsync(
                input.SeasonId, input.SubSectionId, input.Title, input.Code, input.Sort);

            // 数据持久化
            model = await _sectionSeasonRoundsRepository.InsertAsync(model);

            // 返回创建结果
            var response = ObjectMapper.Map<SectionSeasonRounds, SectionSeasonRoundsCreateResponseDto>(model);
            return response;
        }

        /// <summary>
        /// SeasonId is not passed to the manager, so this method cannot move a round to another
        /// season; the response reuses the create-response shape.
        /// </summary>
        public virtual async Task<SectionSeasonRoundsCreateResponseDto> UpdateAsync(Guid id, SectionSeasonRoundsUpdateRequestDto input)
        {
            // 查询对应的数据
            var model = await _sectionSeasonRoundsRepository.FirstOrDefaultAsync(x => x.Id == id);
            if (model == null)
            {
                // nameof yields the literal text "model" as the exception argument.
                throw new DataNotExistsErrorException(nameof(model));
            }

            // 更新赛季轮次数据
            model = await _sectionSeasonRoundsManager.UpdateAsync(
                model, input.SubSectionId, input.Title, input.Code, input.Sort);

            // 数据持久化
            model = await _sectionSeasonRoundsRepository.UpdateAsync(model);

            // 返回更新结果
            var response = ObjectMapper.Map<SectionSeasonRounds, SectionSeasonRoundsCreateResponseDto>(model);
            return response;
        }

        /// <summary>
        /// Read-only lookup by id; a missing row is an error rather than a null result.
        /// </summary>
        public virtual async Task<SectionSeasonRoundsDto> SelectAsync(Guid id)
        {
            // 查询对应的数据
            var sectionSeasonRounds = await _sectionSeasonRoundsRepository.FirstOrDefaultAsync(x => x.Id == id);
            if (sectionSeasonRounds == null)
            {
                throw new DataNotExistsErrorException(nameof(sectionSeasonRounds));
            }

            // 映射为Dto对象
            var dto = ObjectMapper.Map<SectionSeasonRounds, SectionSeasonRoundsDto>(sectionSeasonRounds);
            return dto;
        }

        /// <summary>
        /// Unlike update and select, there is no existence check here; the outcome for an unknown
        /// id is whatever the repository's delete does.
        /// </summary>
        public virtual async Task DeleteAsync(Guid id)
        {
            // 删除数据
            await _sectionSeasonRoundsRepository.DeleteAsync(id);
        }
    }
}
