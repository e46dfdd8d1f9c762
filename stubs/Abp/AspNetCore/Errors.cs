// Replaces Volo.Abp.AspNetCore.Mvc's exception handling (not served on NuGet): errors answered as JSON.
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Logging;
using Volo.Abp.Authorization;
using Volo.Abp.Domain.Entities;

namespace Volo.Abp.AspNetCore.Mvc
{
    /// <summary>
    /// Answers an exception as <c>{"error":{"message":...}}</c>: not found 404, authorization 401,
    /// business (UserFriendlyException included) 403, anything else 500; and logs it.
    /// </summary>
    public class AbpExceptionFilter : IExceptionFilter
    {
        private readonly ILogger<AbpExceptionFilter> _logger;

        public AbpExceptionFilter(ILogger<AbpExceptionFilter> logger)
        {
            _logger = logger;
        }

        public void OnException(ExceptionContext context)
        {
            Exception exception = context.Exception;
            int status = GetStatusCode(exception);
            if (status == StatusCodes.Status500InternalServerError)
            {
                _logger.LogError(exception, "{Path}: {Message}", context.HttpContext.Request.Path, exception.Message);
            }
            else
            {
                _logger.LogWarning("{Path}: {Status} {Type}: {Message}", context.HttpContext.Request.Path, status, exception.GetType().Name, exception.Message);
            }

            context.Result = new ObjectResult(ErrorBody(exception.Message)) { StatusCode = status };
            context.ExceptionHandled = true;
        }

        /// <summary>
        /// The HTTP status an exception is answered with.
        /// </summary>
        public static int GetStatusCode(Exception exception)
        {
            switch (exception)
            {
                case EntityNotFoundException _:
                    return StatusCodes.Status404NotFound;
                case AbpAuthorizationException _:
                    return StatusCodes.Status401Unauthorized;
                case IBusinessException _:
                    return StatusCodes.Status403Forbidden;
                default:
                    return StatusCodes.Status500InternalServerError;
            }
        }

        /// <summary>
        /// The error JSON shape: { error = { message } }.
        /// </summary>
        public static object ErrorBody(string message)
        {
            return new { error = new { message } };
        }
    }
}
