/*
 * Handles GetFormJsonById by sending a GET to the form's json endpoint under the "maui-client"
 * client key and returning the deserialized FormJsonResponseDto. Unlike the form-by-id handler, it
 * adds no converter before the call. A non-success status throws an exception with the same
 * message as the form fetch, so the message alone does not tell the two calls apart.
 */
using MediatR;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;
using NORRIRA.Forms.Mobile.Application.UseCases.api.FormsUsecase.Queries;
using NORRIRA.Forms.Shared.Models;
using LANBERO.Http;
using LANBERO.Http.Common.Extensions;


namespace NORRIRA.Forms.Mobile.Application.UseCases.api.FormsUsecase.QueryHandlers
{
    public class GetFormJsonByIdHandler : IRequestHandler<GetFormJsonById, FormJsonResponseDto>
    {
        private readonly IHttpClientService httpClientService;

        public GetFormJsonByIdHandler(IHttpClientService httpClientService)
        {
            this.httpClientService = httpClientService;
        }

        public async Task<FormJsonResponseDto> Handle(GetFormJsonById request, CancellationToken cancellationToken)
        {
            
            var requestContext = LANBERO.Http.Common.Contexts.HttpRequestContext.Builder
                .SetUrl($"api/v1/forms/{request.FormId}/json")
                .SetClientKey("maui-client");
            var response = await httpClientService.GetAsync<FormJsonResponseDto>(requestContext);
            if (!response.HttpResponse.IsSuccessStatusCode)
            {
                throw new Exception("Failed to fetch form");
            }

            return response.ContextResult;
        }
    }
}
