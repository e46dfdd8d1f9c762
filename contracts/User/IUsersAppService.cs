using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.SportAnalyse.User
{
    /// <summary>
    /// The signed-in user's profile and cards.
    /// </summary>
    public interface IUsersAppService : IApplicationService
    {
    }
}
