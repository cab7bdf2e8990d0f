using MediatR;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDataDTO;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Commands
{
    /// <summary>
    /// Records a submission response for the filled-in data with this id.
    /// </summary>
    public class UpdateSubmitStatus : IRequest<bool>
    {
        // Summary:
        //     Gets or sets the identifier.
        public string Id { get; set; }

        // Summary:
        //     Gets or sets the form data submit response.
        public FormDataSubmitResponse FormDataSubmitResponse { get; set; }
    }
}
