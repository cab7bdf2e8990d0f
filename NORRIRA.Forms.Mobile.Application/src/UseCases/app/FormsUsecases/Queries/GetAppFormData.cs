/*
 * Query for the form-data record whose RequestId matches this value.
 */
using MediatR;
using NORRIRA.Forms.Mobile.Domain.Entities;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries
{
    public class GetAppFormData : IRequest<AppFormData>
    {
        public string RequestId { get; set; }
    }

}
