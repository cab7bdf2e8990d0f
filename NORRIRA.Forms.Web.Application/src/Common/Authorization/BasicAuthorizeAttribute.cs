/*
 * Rejects a request with 401 unless its Authorization header carries Basic credentials that match
 * the configured account. OnAuthorization strips the scheme and decodes the Base64 token into a
 * user and a password split at the first colon. It then compares them with values read from
 * IConfiguration, which it resolves from the request's services.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using System.Text;

namespace NORRIRA.Forms.Web.Application.Common.Authorization
{
    public class BasicAuthorizeAttribute : Attribute, IAuthorizationFilter
    {
        public void OnAuthorization(AuthorizationFilterContext context)
        {
            string authHeader = context.HttpContext.Request.Headers["Authorization"].ToString();

            if (authHeader.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                var token = authHeader.Substring("Basic ".Length).Trim();
                var credentials = DecodeBase64(token);

                if (credentials != null && credentials.Length == 2 && ValidateCredentials(context.HttpContext.RequestServices.GetRequiredService<IConfiguration>(), credentials[0], credentials[1]))
                {
                    return;
                }
            }

            // Reached on a missing header, another scheme, unreadable Base64 or wrong credentials.
            context.Result = new UnauthorizedResult();
        }

        private string[]? DecodeBase64(string token)
        {
            try
            {
                var decodedBytes = Convert.FromBase64String(token);
                var decodedString = Encoding.UTF8.GetString(decodedBytes);
                // Limiting the split to two parts keeps any colons inside the password; a token
                // with no colon yields one part and fails the length check.
                return decodedString.Split(':', 2);
            }
            catch
            {
                return null;
            }
        }

        // The account is the one set in the BasicAuthorization settings (appsettings.json).
        private bool ValidateCredentials(IConfiguration configuration, string username, string password)
        {
            return username == configuration["BasicAuthorization:Username"] && password == configuration["BasicAuthorization:Password"];
        }
    }
}
