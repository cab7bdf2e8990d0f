/*
 * Query for one AppForm by its storage id, given as an ObjectId string.
 */
using MediatR;
using NORRIRA.Forms.Mobile.Domain.Entities;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries
{
    public class GetAppForm : IRequest<AppForm>
    {
        public string Id { get; init; }

    }

}
