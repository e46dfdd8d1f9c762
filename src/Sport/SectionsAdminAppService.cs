/*
 * Admin service that pages, creates, edits, reads and deletes sport sections, plus bulk updates of
 * their collect flag and level. Creation and editing go through the section manager, which builds
 * or changes the entity; the repository then stores it with autoSave off, so the write is flushed
 * when the request's unit of work completes. Listing joins each section with its region to show
 * the region title. Every action requires an authenticated caller.
 */
using Microsoft.AspNetCore.Authorization;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.SportAnalyse.Sport.Admin;
using QuaviNia.XTime.SportAnalyse.Sport.Admin.Dtos;
using QuaviNia.XTime.SportAnalyse.Sport.Manager;

namespace QuaviNia.XTime.SportAnalyse.Sport;

/// <summary>
/// 运动模块 - 栏目 - 应用服务实现
/// </summary>
[Authorize]
public class SectionsAdminAppService : SportAnalyseAppService, ISectionsAdminAppService
{
    /// <summary>
    /// Sections are read and written here; regions are only read by the paged query, to supply
    /// their titles.
    /// </summary>
    private readonly ISectionsRepository _sectionsRepository;
    private readonly IRegionsRepository _regionsRepository;
    private readonly SectionsManager _sectionsManager;

    public SectionsAdminAppService(
        ISectionsRepository sectionsRepository,
        IRegionsRepository regionsRepository,
        SectionsManager sectionsManager)
    {
        _sectionsRepository = sectionsRepository;
        _regionsRepository = regionsRepository;
        _sectionsManager = sectionsManager;
    }

    /// <summary>
    /// 根据条件查询数据分页列表
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public virtual async Task<PagedResultDto<SectionsPageResponseDto>> GetPageAsync(
        SectionsPageRequestDto input)
    {
        var response = new PagedResultDto<SectionsPageResponseDto>();

        var queryable = await _sectionsRepository.GetQueryableAsync();

        var queryableRegions = await _regionsRepository.GetQueryableAsync();

        var pagedAndSortedRequest = new PagedAndSortedResultRequestDto()
        {
            MaxResultCount = input.PageSize,
            SkipCount = input.GetSkipCount()
        };

        // This is an inner join, so a section whose RegionId has no matching region never appears
        // in the list or in the total.
        var page = from section in queryable
                   join regions in queryableRegions on section.RegionId equals regions.Id
                   where section.SportId == input.SportId
                   select new
                   {
                       Section = section,
                       Region = regions
                   };

        // Each filter applies only when its input is set: a null IsHot or Status, a null or empty
        // Regions list, or an empty Keyword adds no condition.
        var data = page
            .WhereIf(input.IsHot != null, x => x.Section.IsHot == input.IsHot)
            .WhereIf(input.Status != null, x => x.Section.Status == input.Status)
            .WhereIf(input.Regions != null && input.Regions.Any(), x => input.Regions.Contains(x.Section.RegionId))
            .WhereIf(!string.IsNullOrEmpty(input.Keyword), s => s.Section.Title.Contains(input.Keyword));

        // The count is taken after filtering but before paging, so it is the full number of
        // matches across all pages.
        var totalCount = data.Count();

        // Higher Sort values come first, and paging is applied to this order.
        var query = data
            .OrderByDescending(x => x.Section.Sort);

        // PageBy uses the skip and take values built above, and the projection copies only the
        // listed columns plus the joined region title.
        var items = query.PageBy(pagedAndSortedRequest)
            .Select(x => new SectionsPageResponseDto()
            {
                Id = x.Section.Id,
                Initial = x.Section.Initial,
                Level = x.Section.Level,
                Title = x.Section.Title,
                Region = x.Region.Title,
                Code = x.Section.Code,
                ICO = x.Section.ICO,
                IsCollect = x.Section.IsCollect,
                IsHot = x.Section.IsHot,
                Type = x.Section.Type
            }).ToList();

        response = new PagedResultDto<SectionsPageResponseDto>(totalCount, items);
        return response;
    }

    public virtual async Task<SectionsCreateResponseDto> InsertAsync(SectionsCreateRequestDto input)
    {
        var model = await _sectionsManager.CreateAsync(
            input.RegionId,
            input.ParentId,
            input.Title,
            input.SubTitle,
            input.Code,
            input.ICO,
            input.Thumb,
            input.Type,
            input.Synopsis,
            input.Status,
            input.IsHot,
            input.Level,
            input.Sort,
            input.IsCollect,
            input.Color);

        // With autoSave false the row is only queued here, so the returned model reflects what the
        // manager built rather than a reloaded database row.
        model = await _sectionsRepository.InsertAsync(
            model,
            autoSave: false);

        var response = ObjectMapper.Map<Sections, SectionsCreateResponseDto>(model);

        return response;
    }

    public virtual async Task<SectionsCreateResponseDto> UpdateAsync(Guid id, SectionsUpdateRequestDto input)
    {
        // An unknown id throws DataNotExistsErrorException before the manager is called, so
        // nothing is changed.
        var model = await _sectionsRepository.FirstOrDefaultAsync(x => x.Id == id);
        if (model == null)
        {
            throw new DataNotExistsErrorException(nameof(model));
        }

        // The manager receives the existing entity and every field from the input, so each field
        // is passed on whether or not the caller meant to change it.
        model = await _sectionsManager.UpdateAsync(
            model,
            input.RegionId,
            input.ParentId,
            input.Title,
            input.SubTitle,
            input.Code,
            input.ICO,
            input.Thumb,
            input.Type,
            input.Synopsis,
            input.Status,
            input.IsHot,
            input.Level,
            input.Sort,
            input.IsCollect,
            input.Color);

        model = await _sectionsRepository.UpdateAsync(
            model,
            autoSave: false);

        var response = ObjectMapper.Map<Sections, SectionsCreateResponseDto>(model);

        return response;
    }

    public virtual async Task<SectionsDto> SelectAsync(Guid id)
    {
        // A missing id throws DataNotExistsErrorException instead of returning null.
        var sections = await _sectionsRepository.FirstOrDefaultAsync(x => x.Id == id);
        if (sections == null)
        {
            throw new DataNotExistsErrorException(nameof(sections));
        }
        var dto = ObjectMapper.Map<Sections, SectionsDto>(sections);
        return dto;
    }

    public virtual async Task DeleteAsync(Guid id)
    {
        await _sectionsRepository.DeleteAsync(id);
    }

    public virtual async Task<SectionsUpdateIsCollectResponseDto> UpdateIsCollectAsync(SectionsUpdateIsCollectRequestDto input)
    {
        var response = new SectionsUpdateIsCollectResponseDto();

        // Ids in IsCollect are set to true first, and ids in NoCollect are set to false
        // afterwards, so an id listed in both ends up false. Ids that match no section are skipped
        // without error.
        if (input.IsCollect != null && input.IsCollect.Any())
        {
            var isCollects = await _sectionsRepository.GetListAsync(x => input.IsCollect.Contains(x.Id));
            if (isCollects.Any())
            {
                isCollects.ForEach(x =>
                {
                    x.IsCollect = true;
                });
                await _sectionsRepository.UpdateManyAsync(isCollects);
            }
        }

        if (input.NoCollect != null && input.NoCollect.Any())
        {
            var noCollects = await _sectionsRepository.GetListAsync(x => input.NoCollect.Contains(x.Id));
            if (noCollects.Any())
            {
                noCollects.ForEach(x =>
                {
                    x.IsCollect = false;
                });
                await _sectionsRepository.UpdateManyAsync(noCollects);
            }
        }
        // Result is set to true whenever the method returns, even if no section matched either
        // list.
        response.Result = true;
        return response;
    }

    public virtual async Task<SectionsUpdateLevelResponseDto> UpdateLevelAsync(SectionsUpdateLevelRequestDto input)
    {
        var response = new SectionsUpdateLevelResponseDto();

        // Every listed section receives the same Level; with a null or empty list, or with ids
        // that match nothing, no update is made, and Result is still true.
        if (input.Sections != null && input.Sections.Any())
        {
            var sections = await _sectionsRepository.GetListAsync(x => input.Sections.Contains(x.Id));
            if (sections.Any())
            {
                sections.ForEach(x => {
                    x.Level = input.Level;
                });
                await _sectionsRepository.UpdateManyAsync(sections);
            }
        }
        response.Result = true;
        return response;
    }
}
