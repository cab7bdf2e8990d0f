using MediatR;
using NORRIRA.Forms.Mobile.Domain.Entities;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Commands
{
    /// <summary>
    /// Replaces the stored design for a form id and version with the given form.
    /// </summary>
    public class UpdateAppForm : IRequest
    {
        // Summary:
        //     Gets or sets the id of the respective form.
        public Guid FormId { get; set; }
        // Summary:
        //     Gets or sets the version of the form under consideration.
        public string Version { get; set; }
        // Summary:
        //     Gets or sets the form under consideration.
        public AppForm Form { get; set; }
    }
}
