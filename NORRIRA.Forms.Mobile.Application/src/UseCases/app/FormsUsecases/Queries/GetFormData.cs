/*
 * MediatR query asking for the AppFormData record that matches a RequestId.
 */
using MediatR;
using NORRIRA.Forms.Mobile.Domain.Entities;
namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries
{
    public class GetFormData : IRequest<AppFormData>
    {
        public string? RequestId { get; set; }
    }
}
