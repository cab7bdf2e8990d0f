/*
 * Fetches every form definition from the server. Sending a GetAllForms request through MediatR
 * reaches the nested handler, which issues a GET with the injected HTTP client service and returns
 * the deserialized list. A failed status code is raised as an exception instead of yielding an
 * empty result.
 */
using System;
using System.Collections.Generic;
using MediatR;
using System.Threading.Tasks;
using LANBERO.Http;
using LANBERO.Http.Common.Extensions;
using NORRIRA.Forms.Domain.Entities;

namespace NORRIRA.Forms.Mobile.Application.UseCases.api.FormsUsecase.Queries
{
    public class GetAllForms : IRequest<IEnumerable<Form>>
    {
        internal class GetAllFormsHandler : IRequestHandler<GetAllForms, IEnumerable<Form>>
        {
            private readonly IHttpClientService httpClientService;

            public GetAllFormsHandler(IHttpClientService httpClientService)
            {
                this.httpClientService = httpClientService;
            }

            public async Task<IEnumerable<Form>> Handle(GetAllForms request, CancellationToken cancellationToken)
            {
                // Relative url with the api version prefix and the client key the other form queries
                // use.
                var requestContext = LANBERO.Http.Common.Contexts.HttpRequestContext.Builder
                    .SetUrl("api/v1/forms")
                    .SetClientKey("maui-client");
                var response =
                    await httpClientService.GetAsync<IEnumerable<Form>>(requestContext);
                // The status is checked before the result is read, so a failed call never returns
                // a default result; callers get a plain Exception that carries no status code.
                if (!response.HttpResponse.IsSuccessStatusCode)
                {
                    throw new Exception("Failed to fetch forms");
                }

                // Uses GetResult here, whereas the other handlers read ContextResult directly.
                return response.GetResult();
            }
        }
    }
}
