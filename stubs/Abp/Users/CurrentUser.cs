// Replaces Volo.Abp.Security's current user (not served on NuGet): the signed-in user of the HTTP request.
using System;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;

namespace Volo.Abp.Users
{
    /// <summary>
    /// The signed-in user.
    /// </summary>
    public interface ICurrentUser
    {
        /// <summary>
        /// The user id; null when not signed in.
        /// </summary>
        Guid? Id { get; }

        bool IsAuthenticated { get; }
    }

    /// <summary>
    /// Reads the user id from HttpContext.User (claim "sub", else NameIdentifier).
    /// </summary>
    public class CurrentUser : ICurrentUser
    {
        private readonly IHttpContextAccessor _httpContextAccessor;

        public CurrentUser(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        public Guid? Id
        {
            get
            {
                ClaimsPrincipal user = _httpContextAccessor.HttpContext?.User;
                string value = user?.FindFirst("sub")?.Value ?? user?.FindFirst(ClaimTypes.NameIdentifier)?.Value;
                return Guid.TryParse(value, out Guid id) ? id : null;
            }
        }

        public bool IsAuthenticated => Id.HasValue;
    }
}
