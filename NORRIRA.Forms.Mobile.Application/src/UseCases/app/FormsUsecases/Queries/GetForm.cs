/*
 * MediatR query asking for one AppForm, identified by its FormId string.
 */
using MediatR;
using NORRIRA.Forms.Mobile.Domain.Entities;
namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries
{
    public class GetForm:IRequest<AppForm>
    {
        public string? FormId { get; set; }
    }
}
