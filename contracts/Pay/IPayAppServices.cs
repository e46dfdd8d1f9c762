using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.SportAnalyse.Pay
{
    /// <summary>
    /// Creates WeChat and DouYin payment orders for orders.
    /// </summary>
    public interface IPayAppService : IApplicationService
    {
    }

    /// <summary>
    /// Receives the payment notifications.
    /// </summary>
    public interface IPayPublicAppService : IApplicationService
    {
    }
}
