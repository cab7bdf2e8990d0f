/*
 * Requests the Form stored in a Mongo JSON form document by its string Id.
 */
using MediatR;
using NORRIRA.Forms.Domain.Entities;

namespace NORRIRA.Forms.Application.UseCases.FormRecords.Queries;

public class GetFormByJsonId : IRequest<Form>
{
    public string Id { get; set; } = null!;
}
