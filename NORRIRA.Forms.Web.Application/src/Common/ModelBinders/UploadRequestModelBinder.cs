/*
 * Binds an UploadRequest from a multipart/form-data body. The first "FormData" form value is read
 * as JSON into FormDataSubmit and paired with every uploaded file. Non-multipart requests and a
 * missing "FormData" part fail binding without a model error. JSON that cannot be read fails with
 * an error under "JsonData". The provider hands this binder out only for UploadRequest parameters.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using System.Text.Json;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.Converters;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDataDTO;
using static NORRIRA.Forms.Interface.Adapter.DTO.FormsDataDTO.FormDataSubmit;

namespace NORRIRA.Forms.Web.Application.Common.ModelBinders
{
    public class UploadRequestModelBinder : IModelBinder
    {
        private readonly ILogger<UploadRequestModelBinder> _logger;

        public UploadRequestModelBinder(ILogger<UploadRequestModelBinder> logger)
        {
            _logger = logger;
        }

        public async Task BindModelAsync(ModelBindingContext bindingContext)
        {            
            if (bindingContext.HttpContext.Request.ContentType?.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) != true)
            {
                _logger.LogInformation("Not multipart/form-data");
                bindingContext.Result = ModelBindingResult.Failed();
                return;
            }

            _logger.LogInformation("Data submit from " + LANBERO.Domain.Service.Providers.Http.HttpContextProvider.GetEmailAddress());

            // ReadFormAsync reads the whole form, files included, before any part is parsed.
            var form = await bindingContext.HttpContext.Request.ReadFormAsync();
            var files = form.Files;
            // If "FormData" is sent more than once, only its first value is used.
            var jsonPart = form["FormData"].FirstOrDefault();           

            if (jsonPart == null)
            {
                _logger.LogInformation("No JSON part");
                bindingContext.Result = ModelBindingResult.Failed();
                return;
            }

           

            try
            {
                // Deserialize the JSON part into your desired model
                _logger.LogInformation(jsonPart);
                // Property names match case-insensitively, and the two converters are handed to
                // the serializer for this one call.
                var jsonData = JsonSerializer.Deserialize<FormDataSubmit>(jsonPart, new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true,
                    Converters = { new FormDataSubmitConverter(), new DictionaryObjectConverter() }
                });

                var uploadRequest = new UploadRequest
                {
                    FormData = jsonData,
                    Files = files.ToList()
                };

                // Set the model to the context                
                bindingContext.Result = ModelBindingResult.Success(uploadRequest);
                _logger.LogInformation("Success fully bound");

            }
            catch (Exception ex)
            {
              
                // The exception text goes into ModelState, so the action's validation sees why
                // binding failed.
                bindingContext.ModelState.AddModelError("JsonData", "Invalid JSON: " + ex.Message);
                bindingContext.Result = ModelBindingResult.Failed();
            }
        }
    }

    public class UploadRequestModelBinderProvider : IModelBinderProvider
    {
        public IModelBinder GetBinder(ModelBinderProviderContext context)
        {
            if (context.Metadata.ModelType == typeof(UploadRequest))
            {
                return new UploadRequestModelBinder(context.Services.GetRequiredService<ILogger<UploadRequestModelBinder>>());
            }
            // Returning null lets MVC try the next provider for other model types.
            return null;
        }
    }
}
