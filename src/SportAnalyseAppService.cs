/*
 * Base class for the module's application services: it sets the localization resource and selects
 * this module's object mapper.
 */
using QuaviNia.XTime.SportAnalyse.Localization;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.SportAnalyse;

public abstract class SportAnalyseAppService : ApplicationService
{
    protected SportAnalyseAppService()
    {
        LocalizationResource = typeof(SportAnalyseResource);
        ObjectMapperContext = typeof(SportAnalyseApplicationModule);
    }
}
