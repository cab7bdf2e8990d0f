/*
 * Starts a form-filling session for a request id. It asks the GetAppFormData query, through
 * MediatR, for an existing record. If none is found, it stores a new one with an empty BSON
 * document, the start GPS position and start timestamps. Either way the caller gets the record's
 * id as a string, so repeating the call with the same request id returns the existing id.
 */
using System.Security.Authentication;
using MediatR;

using NORRIRA.Forms.Mobile.Application.Common.Models;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries;
using NORRIRA.Forms.Mobile.Application.Common.Extensions;

using System.Text.Json;
using NORRIRA.Forms.Mobile.Domain.Entities;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Commands;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.CommandHandlers
{
    public class CreateFormDataHandler : IRequestHandler<CreateFormData, string>
    {
        private readonly IUnitOfWork unitOfWork;
        private readonly ISender sender;

        public CreateFormDataHandler(IUnitOfWork unitOfWork, ISender sender)
        {
            this.unitOfWork = unitOfWork;
            this.sender = sender;
        }

        public async Task<string> Handle(CreateFormData request, CancellationToken cancellationToken)
        {
            IRepository<AppFormData> repository = unitOfWork.GetRepository<AppFormData>(false);

            // The lookup goes through the mediator, so what counts as a match is decided by
            // GetAppFormDataHandler, which compares RequestId.
            AppFormData data = await sender.Send(new GetAppFormData { RequestId = request.RequestId });
            
            if (data == null)
            {                   
                AppFormData newData = new AppFormData()
                {
                    RequestId = request.RequestId,
                    Data = new LiteDB.BsonDocument(),
                    CreatedOn = DateTimeOffset.UtcNow,
                    StartLocation = new GPSData 
                    {
                        Latitude = request.Latitude,
                        Longitude = request.Longitude,
                        TimeStamp = DateTimeOffset.UtcNow
                    },
                    StartedOn = DateTimeOffset.UtcNow
                };
                repository.Add(newData);
                // The id is read only after Add, so any id the store fills in on insert is the one
                // returned.
                return newData.Id.ToString();
            }

            return data.Id.ToString();
        }

    }

}
