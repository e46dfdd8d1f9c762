/*
 * Wires the application layer into ABP: it declares the modules it builds on, registers a
 * context-specific AutoMapper object mapper with its profiles, and adds MatchHelper.
 */
using QuaviNia.XTime.DouYin.API;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Application;
using Volo.Abp.AutoMapper;
using Volo.Abp.Modularity;
using QuaviNia.XTime.Module;
using QuaviNia.XTime.ScheduledTask;
using QuaviNia.XTime.Site;
using QuaviNia.XTime.SportAnalyse.Helper;
using QuaviNia.XTime.Spider;
using QuaviNia.XTime.Wechat.Tenpay;

namespace QuaviNia.XTime.SportAnalyse;

[DependsOn(
    typeof(SportAnalyseDomainModule),
    typeof(SportAnalyseApplicationContractsModule),
    typeof(AbpDddApplicationModule),
    typeof(AbpAutoMapperModule),
    typeof(ModuleApplicationModule),
    typeof(SiteApplicationModule),
    typeof(TenpayApplicationModule),
    typeof(APIApplicationModule),
    typeof(ScheduledTaskApplicationModule),
    typeof(SpiderApplicationModule)
    )]
public class SportAnalyseApplicationModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        // Services whose ObjectMapperContext is this module, as SportAnalyseAppService sets it,
        // receive this mapper.
        context.Services.AddAutoMapperObjectMapper<SportAnalyseApplicationModule>();
        Configure<AbpAutoMapperOptions>(options =>
        {
            // Picks up every Profile in this module's assembly. validate: false skips the
            // configuration check, so unmapped members are not reported.
            options.AddMaps<SportAnalyseApplicationModule>(validate: false);
        });

        context.Services.AddTransient<MatchHelper>();
    }
}
