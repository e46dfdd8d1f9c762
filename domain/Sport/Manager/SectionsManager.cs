using System;
using System.Threading.Tasks;
using QuaviNia.XTime.Enum;
using Volo.Abp.Domain.Services;

namespace QuaviNia.XTime.SportAnalyse.Sport.Manager
{
    /// <summary>
    /// Builds and changes sections.
    /// </summary>
    public class SectionsManager : DomainService
    {
        private readonly IRegionsRepository _regionsRepository;

        /// <summary>
        /// Reads the region of a new section.
        /// </summary>
        public SectionsManager(IRegionsRepository regionsRepository)
        {
            _regionsRepository = regionsRepository;
        }

        /// <summary>
        /// A new section of region <paramref name="regionId"/>, which gives its SportId (EntityNotFoundException when there is
        /// no such region); <paramref name="color"/> goes into LineColor.
        /// </summary>
        public virtual async Task<Sections> CreateAsync(Guid regionId, Guid? parentId, string title, string subTitle, string code,
            string ico, string thumb, int type, string synopsis, EntityStatus status, bool isHot, int level, int sort, bool isCollect,
            string color)
        {
            var region = await _regionsRepository.GetAsync(regionId).ConfigureAwait(false);
            var model = new Sections(Guid.NewGuid()) { SportId = region.SportId };
            return await UpdateAsync(model, regionId, parentId, title, subTitle, code, ico, thumb, type, synopsis, status, isHot, level,
                sort, isCollect, color).ConfigureAwait(false);
        }

        /// <summary>
        /// Sets the given members of <paramref name="model"/>; <paramref name="color"/> goes into LineColor.
        /// </summary>
        public virtual Task<Sections> UpdateAsync(Sections model, Guid regionId, Guid? parentId, string title, string subTitle,
            string code, string ico, string thumb, int type, string synopsis, EntityStatus status, bool isHot, int level, int sort,
            bool isCollect, string color)
        {
            model.RegionId = regionId;
            model.ParentId = parentId;
            model.Title = title;
            model.SubTitle = subTitle;
            model.Code = code;
            model.ICO = ico;
            model.Thumb = thumb;
            model.Type = type;
            model.Synopsis = synopsis;
            model.Status = status;
            model.IsHot = isHot;
            model.Level = level;
            model.Sort = sort;
            model.IsCollect = isCollect;
            model.LineColor = color;
            return Task.FromResult(model);
        }
    }
}
