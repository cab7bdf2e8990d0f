using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc.Controllers;
using System.Security.Claims;

namespace NORRIRA.Forms.Web.Application.Common.MiddleWares
{
    public class DynamicAuthorizationMiddleware
    {
        private readonly RequestDelegate _next;
        private readonly IConfiguration _configuration;

        // List of controller names to apply dynamic authorization
        private static readonly List<string> ControllersToCheck =
        [
            nameof(Controllers.FormsController),
            nameof(Controllers.FormResourcesController),
        ];

        public DynamicAuthorizationMiddleware(RequestDelegate next, IConfiguration configuration)
        {
            _next = next;
            _configuration = configuration;
        }

        private static bool IsControllerToCheck(string controllerName)
        {
            return ControllersToCheck.Contains(controllerName);
        }

        /// <summary>
        /// Reads the flag on every request; a missing key reads as false. Only actions of the
        /// controllers in ControllersToCheck are affected; every other request goes straight on.
        /// </summary>
        public async Task InvokeAsync(HttpContext context)
        {
            // Check if dynamic authorization is enabled via configuration
            var enableFormsAuthorization = _configuration.GetValue<bool>("EnableFormsAuthorization");

            // Get the endpoint of the current request
            var endpoint = context.GetEndpoint();

            if (endpoint != null)
            {
                // Get the controller action descriptor from the endpoint metadata
                var actionDescriptor = endpoint.Metadata.GetMetadata<ControllerActionDescriptor>();

                // Check if the controller is one of the ones we want to apply dynamic authorization to
                if (actionDescriptor != null && IsControllerToCheck(actionDescriptor.ControllerName + "Controller"))
                {
                    // With the flag off, the request always reaches the next middleware, whether
                    // or not the action carries [Authorize].
                    if (!enableFormsAuthorization)
                    {
                        // If the feature is disabled, bypass authorization for controller methods with [Authorize]
                        var authorizeAttributes = actionDescriptor.MethodInfo
                            .GetCustomAttributes(typeof(AuthorizeAttribute), inherit: true);

                        if (!authorizeAttributes.Any())
                        {
                            // Skip this middleware logic and continue to the next middleware
                            await _next(context);
                            return;
                        }
                    }
                    else
                    {
                        // If dynamic authorization is enabled, check for AllowAnonymousAttribute
                        var allowAnonymousAttributes = actionDescriptor.MethodInfo
                            .GetCustomAttributes(typeof(AllowAnonymousAttribute), inherit: true);

                        // Only the action method's own attributes are read, so [AllowAnonymous] on
                        // the controller class does not exempt an action here.
                        if (!allowAnonymousAttributes.Any())
                        {
                            // If authorization is enabled, check if the user is authenticated
                            if (context.User.Identity?.IsAuthenticated == false)
                            {
                                // Ends the pipeline with an empty body and no challenge.
                                context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                                return;
                            }
                        }
                    }
                }
            }

            // Call the next middleware
            await _next(context);
        }


    }
}
