/*
 * Query answering whether a form-data record with this RequestId exists.
 */
using MediatR;
using NORRIRA.Forms.Mobile.Domain.Entities;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries
{
    public class VerifyFormDataExists : IRequest<bool>
    {        
        public string RequestId { get; set; }
    }
}
