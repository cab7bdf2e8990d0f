/*
 * Request to queue the form data with this request id for submission; the optional coordinates
 * become its end location.
 */
using MediatR;
using NORRIRA.Forms.Mobile.Application.UseCases.api.FormsUsecase.Commands;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Commands
{    
    public class FormReadyForSubmission : IRequest
    {
        public string RequestId { get; set; }

        public double? Latitude { get; set; }

        public double? Longitude { get; set; }
    }
}
