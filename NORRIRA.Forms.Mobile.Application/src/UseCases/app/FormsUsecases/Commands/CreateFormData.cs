/*
 * Request handled by CreateFormDataHandler; its reply is the form-data record id as a string.
 */
using MediatR;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Commands
{
    public class CreateFormData : IRequest<string>
    {        
        public string RequestId { get; set; }

        public double? Latitude { get; set; }

        public double? Longitude { get; set; }
    }

}
