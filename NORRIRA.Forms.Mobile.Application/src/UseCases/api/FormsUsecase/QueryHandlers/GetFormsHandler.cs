/*
 * Handles GetForms by requesting one page of forms and returning it as a PaginatedList of
 * FormDetailsResponseDto. The request's PageNumber and PageSize go straight into the query string
 * as Page and PageSize. For example, PageNumber 2 with PageSize 20 gives
 * api/v1/forms?Page=2&PageSize=20. A non-success status throws rather than returning an empty
 * page.
 */
using System;
using System.Threading.Tasks;
using MediatR;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;
using NORRIRA.Forms.Mobile.Application.UseCases.api.FormsUsecase.Queries;
using LANBERO.Http;
using LANBERO.Http.Common.Extensions;
using LANBERO.Shared.Models;

namespace NORRIRA.Forms.Mobile.Application.UseCases.api.FormsUsecase.QueryHandlers
{
    public class GetFormsHandler : IRequestHandler<GetForms, PaginatedList<FormDetailsResponseDto>>
    {
        private IHttpClientService httpClientService;

        public GetFormsHandler(IHttpClientService httpClientService)
        {
            this.httpClientService = httpClientService;
        }

        public async Task<PaginatedList<FormDetailsResponseDto>> Handle(GetForms request, CancellationToken cancellationToken)
        {
            var requestContext = LANBERO.Http.Common.Contexts.HttpRequestContext.Builder
                .SetUrl($"api/v1/forms?Page={request.PageNumber}&PageSize={request.PageSize}")
                .SetClientKey("maui-client");
            var response = await httpClientService.GetAsync<PaginatedList<FormDetailsResponseDto>>(requestContext);
            if (!response.HttpResponse.IsSuccessStatusCode)
            {
                throw new Exception("Failed to fetch forms");
            }
            return response.ContextResult;
        }
    }
}
