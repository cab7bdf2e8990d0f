/*
 * Message handler that adds authentication headers to outgoing requests before passing them on. A
 * bearer Authorization header is added only when InsertJwtToken is set and the request has none.
 * The API key header is added when both its name and value are non-blank and the request lacks it.
 * Headers already on the request are never replaced.
 */
using LANBERO.Http.Common.Models;

namespace NORRIRA.Forms.Mobile.Infrastructure.Common.Http.Handlers;

public class HeaderPropagationMessageHandler(ApiHttpClientConfig clientConfig) : DelegatingHandler
{
	private readonly ApiHttpClientConfig clientConfig = clientConfig;

	protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
	{
			if (!request.Headers.Contains("Authorization") && clientConfig.InsertJwtToken)
			{
				var accessToken = "Test Token here";
				if (!string.IsNullOrWhiteSpace(accessToken))
				{
					request.Headers.TryAddWithoutValidation("Authorization", "Bearer " + accessToken);
				}
			}

			// API Key
			if (!string.IsNullOrWhiteSpace(clientConfig.ApiKey) &&
				!string.IsNullOrWhiteSpace(clientConfig.ApiKeyHeader) &&
				!request.Headers.Contains(clientConfig.ApiKeyHeader))
			{
				request.Headers.TryAddWithoutValidation(clientConfig.ApiKeyHeader, clientConfig.ApiKey);
			}

			return await base.SendAsync(request, cancellationToken);
	}
}
