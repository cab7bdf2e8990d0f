/*
 * Query for a form by FormId; Version and a positive VersionId narrow the match when set.
 */
using MediatR;
using NORRIRA.Forms.Mobile.Domain.Entities;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries
{
    public class GetAppFormByFormId : IRequest<AppForm>
    {
        public Guid FormId { get; init; }
        public string Version { get; init; }
        public int? VersionId { get; init; }
    }
}
