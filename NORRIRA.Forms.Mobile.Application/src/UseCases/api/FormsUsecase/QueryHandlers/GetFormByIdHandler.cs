/*
 * Handles GetFormById by sending a GET for the form through the injected HTTP client service,
 * under the "maui-client" client key, and returning the deserialized body. A FormViewItemConverter
 * is registered on that service before every request.
 */
using MediatR;
using System.Text.Json.Serialization;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;
using NORRIRA.Forms.Interface.Adapter.Converters;
using NORRIRA.Forms.Mobile.Application.UseCases.api.FormsUsecase.Queries;
using LANBERO.Http;
using LANBERO.Http.Common.Extensions;


namespace NORRIRA.Forms.Mobile.Application.UseCases.api.FormsUsecase.QueryHandlers
{
    public class GetFormByIdHandler : IRequestHandler<GetFormById, FormResponseDto>
    {
        private readonly IHttpClientService httpClientService;

        public GetFormByIdHandler(IHttpClientService httpClientService)
        {
            this.httpClientService = httpClientService;
        }

        public async Task<FormResponseDto> Handle(GetFormById request, CancellationToken cancellationToken)
        {
            // The converter is registered before GetAsync so it is in place when the
            // FormResponseDto body is read.
            httpClientService.AddConverters(new FormViewItemConverter());
            var requestContext = LANBERO.Http.Common.Contexts.HttpRequestContext.Builder
                .SetUrl($"api/v1/forms/{request.FormId}")
                .SetClientKey("maui-client");
            var response = await httpClientService.GetAsync<FormResponseDto>(requestContext);
            // Failure is reported only by this exception, and the body is not inspected. A
            // successful status therefore returns ContextResult as it is.
            if (!response.HttpResponse.IsSuccessStatusCode)
            {
                throw new Exception("Failed to fetch form");
            }

            return response.ContextResult;
        }
    }
}
