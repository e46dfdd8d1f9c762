using Volo.Abp.Modularity;

namespace QuaviNia.XTime.SportAnalyse;

/// <summary>
/// The application contracts module: DTOs and application service interfaces.
/// </summary>
public class SportAnalyseApplicationContractsModule : AbpModule
{
}
