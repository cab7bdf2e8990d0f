/*
 * Builds the iOS HttpMessageHandler as an NSUrlSessionHandler with two certificate hooks.
 * TrustOverrideForUrl goes to IsSafeUrl, and the .NET validation callback passes a
 * localhost-issued certificate on a development URL, otherwise only a chain with no SSL policy
 * errors. Both hooks use IsDevelopmentUrl, so the host list lives in one place.
 */
using System;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Security;
using NORRIRA.Forms.Mobile.Infrastructure.Common.Http;

namespace NORRIRA.Forms.Mobile.Infrastructure
{
    public class IosHttpMessageHandler : IPlatformHttpMessageHandler
    {
        /// <summary>
        /// Development hosts are trusted outright; any other host is trusted only when the system's
        /// evaluation of its certificate chain passes.
        /// </summary>
        public static bool IsSafeUrl(NSUrlSessionHandler sender, string url, SecTrust trust)
        {
            if (IsDevelopmentUrl(url))
                return true;

            return trust.Evaluate(out _);
        }

        private static bool IsDevelopmentUrl(string? url)
        {
            return Uri.TryCreate(url, UriKind.Absolute, out var uri)
                && uri.Scheme == Uri.UriSchemeHttps
                && (uri.Host == "localhost" || uri.Host == "devbox.example");
        }

        public HttpMessageHandler GetHttpMessageHandler()
        {
            return new NSUrlSessionHandler
            {
                TrustOverrideForUrl = IsSafeUrl,
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    if (cert != null && cert.Issuer.Equals("CN=localhost") && IsDevelopmentUrl(message?.RequestUri?.ToString()))
                        return true;

                    return errors == System.Net.Security.SslPolicyErrors.None;
                }
            };
        }
    }
}
