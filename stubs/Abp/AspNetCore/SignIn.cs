// Stands in for ABP's sign-in (OpenIddict/Identity, not served on NuGet): "Authorization: Bearer <user id>" signs in.
using System;
using System.Security.Claims;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Volo.Abp.AspNetCore.Mvc
{
    /// <summary>
    /// <c>Authorization: Bearer {guid}</c> is the signed-in user with that id (claims sub and NameIdentifier);
    /// anything else is anonymous. A challenge answers 401 with the error JSON.
    /// </summary>
    public class UserIdBearerAuthenticationHandler : AuthenticationHandler<AuthenticationSchemeOptions>
    {
        /// <summary>
        /// The scheme name.
        /// </summary>
        public const string SchemeName = "Bearer";

        public UserIdBearerAuthenticationHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder)
            : base(options, logger, encoder)
        {
        }

        protected override Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            string header = Request.Headers.Authorization.ToString();
            if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)
                || !Guid.TryParse(header.Substring("Bearer ".Length).Trim(), out Guid userId))
            {
                return Task.FromResult(AuthenticateResult.NoResult());
            }

            ClaimsIdentity identity = new ClaimsIdentity(
                new[] { new Claim("sub", userId.ToString()), new Claim(ClaimTypes.NameIdentifier, userId.ToString()) },
                SchemeName);
            return Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), SchemeName)));
        }

        protected override Task HandleChallengeAsync(AuthenticationProperties properties)
        {
            Response.StatusCode = StatusCodes.Status401Unauthorized;
            Response.ContentType = "application/json; charset=utf-8";
            return Response.WriteAsync(JsonSerializer.Serialize(AbpExceptionFilter.ErrorBody("Sign in is required."), JsonSerializerOptions.Web));
        }
    }

    /// <summary>
    /// Every policy name (and the default policy) means "a signed-in user": there is no permission management here.
    /// </summary>
    public class SignedInUserPolicyProvider : IAuthorizationPolicyProvider
    {
        private static readonly AuthorizationPolicy SignedIn = new AuthorizationPolicyBuilder().RequireAuthenticatedUser().Build();

        public Task<AuthorizationPolicy> GetPolicyAsync(string policyName)
        {
            return Task.FromResult(SignedIn);
        }

        public Task<AuthorizationPolicy> GetDefaultPolicyAsync()
        {
            return Task.FromResult(SignedIn);
        }

        public Task<AuthorizationPolicy> GetFallbackPolicyAsync()
        {
            return Task.FromResult<AuthorizationPolicy>(null);
        }
    }
}
