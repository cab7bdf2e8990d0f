// Stands in for the maker's LANBERO.Domain.Service.Providers.Http.HttpContextProvider: reads the caller's
// organisation, user id and e-mail from the current request's claims (nothing here signs users in).
using System.Security.Claims;
using Microsoft.AspNetCore.Http;

namespace LANBERO.Domain.Service.Providers.Http
{
    public static class HttpContextProvider
    {
        public const string OrganisationClaim = "organisation_id";
        private static IHttpContextAccessor? accessor;

        public static void Configure(IHttpContextAccessor httpContextAccessor) => accessor = httpContextAccessor;

        private static string? Claim(params string[] types)
            => types.Select(t => accessor?.HttpContext?.User.FindFirst(t)?.Value).FirstOrDefault(v => !string.IsNullOrEmpty(v));

        // Throws when the caller carries no organisation; callers treat that as "not present".
        public static Guid GetOrganisationId()
            => Guid.Parse(Claim(OrganisationClaim) ?? throw new InvalidOperationException("No organisation claim on the request."));

        public static Guid GetId()
            => Guid.Parse(Claim(ClaimTypes.NameIdentifier, "sub") ?? throw new InvalidOperationException("No user claim on the request."));

        public static string? GetEmailAddress() => Claim(ClaimTypes.Email, "email");
    }
}
