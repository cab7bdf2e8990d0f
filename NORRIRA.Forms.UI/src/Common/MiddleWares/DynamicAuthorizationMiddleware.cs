using System.Reflection;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using NORRIRA.Forms.UI.Services.Api;

namespace NORRIRA.Forms.UI.Common.MiddleWares
{
    /// <summary>
    /// The UI's counterpart of the web API's forms access gate: with EnableFormsAuthorization on,
    /// the forms and form-resource routes answer 401 to a caller who is not signed in.
    /// </summary>
    public class DynamicAuthorizationMiddleware
    {
        private readonly RequestDelegate _next;
        private readonly IConfiguration _configuration;

        // Minimal-API services whose routes get dynamic authorization
        private static readonly List<string> ServicesToCheck =
        [
            nameof(FormsServiceApi),
            nameof(FormResourceServiceApi),
        ];

        public DynamicAuthorizationMiddleware(RequestDelegate next, IConfiguration configuration)
        {
            _next = next;
            _configuration = configuration;
        }

        public async Task InvokeAsync(HttpContext context)
        {
            var enableFormsAuthorization = _configuration.GetValue<bool>("EnableFormsAuthorization");
            var endpoint = context.GetEndpoint();

            if (enableFormsAuthorization && endpoint != null)
            {
                // A route handler's method is declared in (a closure class nested in) its service
                var service = endpoint.Metadata.GetMetadata<MethodInfo>()?.DeclaringType;
                while (service?.DeclaringType != null)
                {
                    service = service.DeclaringType;
                }

                if (service != null && ServicesToCheck.Contains(service.Name)
                    && endpoint.Metadata.GetMetadata<IAllowAnonymous>() == null
                    && context.User.Identity?.IsAuthenticated == false)
                {
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    return;
                }
            }

            await _next(context);
        }
    }
}
