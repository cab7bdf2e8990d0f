/*
 * Handles the MediatR SubmitFormData request by posting the form's data and image files to the
 * server as one multipart request and returning the parsed response. A LogEvent is sent through
 * the same ISender before and after each stage, so the log traces progress step by step. The form
 * fields are copied into a FormDataSubmit and sent as a JSON part. Images are resolved against the
 * device file system path and attached as JPEG parts. Any failure, including a non-success HTTP
 * status, is logged and rethrown to the caller.
 */
using System.Text.Json;
using MediatR;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDataDTO;
using NORRIRA.Forms.Mobile.Application.UseCases.api.FormsUsecase.Commands;
using NORRIRA.Forms.Mobile.Application.Common;
using LANBERO.Http.Common.Contexts;
using LANBERO.Http.Common.Extensions;
using LANBERO.Http;

namespace NORRIRA.Forms.Mobile.Application.UseCases.api.FormsUsecase.CommandHandlers
{
    public class SubmitFormDataHandler : IRequestHandler<SubmitFormData, FormDataSubmitResponse>
    {
        private IHttpClientService _httpClientService;
        private IFileSystemProvider _fileSystemProvider;
        private readonly ISender _mediator;

        public SubmitFormDataHandler(IHttpClientService httpClientService,
            IFileSystemProvider fileSystemProvider,
            ISender sender
            )
        {
            _httpClientService = httpClientService;
            _fileSystemProvider = fileSystemProvider;
            _mediator = sender;
        }

        /// <summary>
        /// The token reaches the log sends and the file reads, but the HTTP post is started without
        /// it.
        /// </summary>
        public async Task<FormDataSubmitResponse> Handle(SubmitFormData request, CancellationToken cancellationToken)
        {

            try
            {

                await _mediator.Send(new LogEvent()
                {
                    Message = "Start of Submit"
                    ,
                    EventName = "SubmitFormDataHandler.Handle"
                }, cancellationToken);


                var formDataSubmit = new FormDataSubmit
                {
                    FormData = request.FormData,
                    FormId = request.FormId,
                    FormUniqueId = request.FormUniqueId,
                    RequestId = request.RequestId,
                    Metadata = request.Metadata,
                    FormVersionId = request.FormVersionId,
                    LastModifiedOn = request.LastModifiedOn,
                    CompletedOn = request.CompletedOn,
                    EndLatitude = request.EndLatitude,
                    EndLongitude = request.EndLongitude,
                    StartLatitude = request.StartLatitude,
                    StartLongitude = request.StartLongitude,
                    StartedOn = request.StartedOn,
                    
                };
                
                // Disposing the multipart content when the method ends also releases the string
                // and byte parts added to it.
                using var form = new MultipartFormDataContent();

                // Add the main data
                form.Add(new StringContent(JsonSerializer.Serialize(formDataSubmit), System.Text.Encoding.UTF8, "application/json"), "FormData");

                await _mediator.Send(new LogEvent()
                {
                    Message = "Set image paths"
                    ,
                    EventName = "SubmitFormDataHandler.Handle"
                }, cancellationToken);

                // Add the image files
                foreach (var path in request.ImagePaths)
                {
                    if (string.IsNullOrWhiteSpace(path))
                        continue;

                    // Paths already under FileSystemPath are used as they are; anything else is
                    // treated as relative to it, so photo1.jpg becomes FileSystemPath/photo1.jpg.
                    string filePath = path.StartsWith(_fileSystemProvider.FileSystemPath) ? path : Path.Combine(_fileSystemProvider.FileSystemPath, path);

                    if (File.Exists(filePath))
                    {
                        var imageBytes = await File.ReadAllBytesAsync(filePath, cancellationToken);
                        var imageContent = new ByteArrayContent(imageBytes);
                        // Every attachment is labelled image/jpeg whatever its actual format, and
                        // the part keeps the file's own name.
                        imageContent.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("image/jpeg");

                        form.Add(imageContent, "Files", Path.GetFileName(filePath));
                    }
                }

                var apiRequest = HttpRequestContext.Builder
                                .SetUrl("api/v1/form-data")
                                .SetModel(form)
                                .SetClientKey("maui-client");
                await _mediator.Send(new LogEvent()
                {
                    Message = "Call Api"
                    ,
                    EventName = "SubmitFormDataHandler.Handle"
                }, cancellationToken);

                var response = await _httpClientService.PostAsync<FormDataSubmitResponse>(apiRequest);

                await _mediator.Send(new LogEvent()
                {
                    Message = "Back from Api"
                    ,
                    EventName = "SubmitFormDataHandler.Handle"
                }, cancellationToken);

                // A failed status throws here, and the catch below logs it a second time as "Error
                // on api call Failed to fetch form" before rethrowing.
                if (!response.HttpResponse.IsSuccessStatusCode)

                {
                    await _mediator.Send(new LogEvent()
                    {
                        Message = "Server failure"
                        ,
                        EventName = "SubmitFormDataHandler.Handle"
                    }, cancellationToken);
                    throw new Exception("Failed to fetch form");
                }

                await _mediator.Send(new LogEvent()
                {
                    Message = "Return API response"
                    ,
                    EventName = "SubmitFormDataHandler.Handle"
                }, cancellationToken);

                return response.ContextResult;
            }
            catch (Exception ex)
            {
                await _mediator.Send(new LogEvent()
                {
                    Message = "Error on api call " + ex.Message
                    ,
                    EventName = "SubmitFormDataHandler.Handle"
                }, cancellationToken);
                
                Console.WriteLine(ex.Message);
                Console.WriteLine(ex.StackTrace);
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
            
        }
    }
}
