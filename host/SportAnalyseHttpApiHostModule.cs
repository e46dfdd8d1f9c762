using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using QuaviNia.XTime.SportAnalyse.EntityFrameworkCore;
using Volo.Abp;
using Volo.Abp.AspNetCore.Mvc;
using Volo.Abp.Modularity;

namespace QuaviNia.XTime.SportAnalyse;

/// <summary>
/// The web host: PostgreSQL through EF Core and the application services over HTTP.
/// </summary>
[DependsOn(
    typeof(SportAnalyseApplicationModule),
    typeof(AbpAspNetCoreMvcModule)
    )]
public class SportAnalyseHttpApiHostModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        // The code compares timestamps with DateTime.Now: keep Npgsql's local timestamp behaviour.
        AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
        string connectionString = context.Services.GetConfiguration().GetConnectionString("Default");
        context.Services.AddAbpDbContext<SportAnalyseDbContext>(options => options.UseNpgsql(connectionString));
    }

    public override void OnApplicationInitialization(ApplicationInitializationContext context)
    {
        using (IServiceScope scope = context.ServiceProvider.CreateScope())
        {
            scope.ServiceProvider.GetRequiredService<SportAnalyseDbContext>().Database.EnsureCreated();
        }

        context.GetApplicationBuilder().UseAbpAutoApi();
    }
}
