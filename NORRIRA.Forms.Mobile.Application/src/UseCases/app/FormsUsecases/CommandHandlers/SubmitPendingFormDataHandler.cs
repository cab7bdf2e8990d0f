/*
 * Uploads up to ten locally stored form records per call, oldest request first, choosing records
 * that are pending, stuck mid-submission or failed. Each record is marked InProgress and saved
 * before any work starts. Its metadata is then built, its form definition reshapes the data and
 * yields image paths, PreSubmit runs, and a SubmitFormData request is sent. The response's status
 * and cloud id are copied onto the record and reported with UpdateSubmitStatus. Any exception
 * marks the record Failed, and a finally block saves the record either way.
 */
using LiteDB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MediatR;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDataDTO;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.Application.Common.Extensions;
using NORRIRA.Forms.Mobile.Application.Repository;
using NORRIRA.Forms.Mobile.Application.UseCases.api.FormsUsecase.Commands;
using NORRIRA.Forms.Mobile.Application.UseCases.api.FormsUsecase.Queries;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Commands;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries;
using NORRIRA.Forms.Mobile.Domain.Entities;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.CommandHandlers
{
    public class SubmitPendingFormDataHandler : IRequestHandler<SubmitPendingFormData>
    {
        private readonly IUnitOfWork unitOfWork;        
        private readonly ISender sender;
        /// <summary>
        /// Supplies per-record metadata and the PreSubmit step. It is set only in the constructor.
        /// </summary>
        private IMetaDataBuilder _metaDataBuilder;

        public SubmitPendingFormDataHandler(
            IUnitOfWork unitOfWork, 
            ISender sender,
            IMetaDataBuilder metaDataBuilder
            )
        {
            this.unitOfWork = unitOfWork;            
            this.sender = sender;
            this._metaDataBuilder = metaDataBuilder;
        }

        public async Task Handle(SubmitPendingFormData request, CancellationToken cancellationToken)
        {
            // No try block covers this log call, so if sending it throws, Handle ends before any
            // record is selected.
            await sender.Send(new LogEvent()
            {
                Message = "Start of Submit",
                EventName = nameof(SubmitPendingFormData) + "." + nameof(Handle)
            }, cancellationToken);
            IRepository<AppFormData> appFormDataRepository = this.unitOfWork.GetRepository<AppFormData>();

            // InProgress is included so records left mid-submission by an interrupted earlier run
            // are picked up again, and Failed so a failed upload is retried.
            var collection = appFormDataRepository.GetCollection.Query().Where( x => x.SubmissionResult == SubmissionResultType.Pending || x.SubmissionResult == SubmissionResultType.InProgress || x.SubmissionResult == SubmissionResultType.Failed);

             // Ascending by SubmitReQuestedOn, capped at ten. A failed record gets a fresh request
             // time below, so it moves behind older work.
             var formData = collection.OrderBy(x => x.SubmitReQuestedOn, Query.Ascending).Limit(10).ToList();

            // The batch holds from zero to ten records. With zero, the loop below does nothing.
            await sender.Send(new LogEvent()
            {
                Message = $"Found {formData?.Count()} records to Submit",
                EventName = nameof(SubmitPendingFormData) + "." + nameof(Handle)
            }, cancellationToken);
            foreach (var data in formData)
            {
                 // The record is saved as InProgress before the upload. If the process stops
                 // mid-submission, the record stays InProgress, and the query above selects it
                 // again on the next run.
                 data.SubmissionResult = SubmissionResultType.InProgress;
                 appFormDataRepository.Update(data);
                try
                {
                  
                    await sender.Send(new LogEvent()
                    {
                        Message = "Build data",
                        EventName = nameof(SubmitPendingFormData) + "." + nameof(Handle)
                    }, cancellationToken);                    
                  
                    // Metadata is built from the record's request id. A throw here reaches the
                    // outer catch and marks the record Failed.
                    var metaData = await _metaDataBuilder.Build(data.RequestId);

                    List<string> imagePaths = new List<string>();
                    // If no form definition is found, this dictionary is what gets submitted, and
                    // imagePaths stays an empty list.
                    var dataToSubmit = data.Data
                        .ToDictionary();
                    await sender.Send(new LogEvent()
                    {
                        Message = "Build images",
                        EventName = nameof(SubmitPendingFormData) + "." + nameof(Handle)
                    }, cancellationToken);
                    // An empty FormId skips reshaping, so the stored data is sent with no image
                    // paths.
                    if (metaData.FormId != Guid.Empty)
                    {
                        // The form already carried by the metadata is used when present. Otherwise
                        // the form is looked up by its form id and version.
                        var appForm = metaData.AppForm ??  await sender
                            .Send(new GetAppFormByFormId()
                            {
                                FormId = metaData.FormId,
                                VersionId = metaData.FormVersionId
                            },cancellationToken);
                        
                        if (appForm != null)

                        {
                            // The stored definition is serialized to JSON and parsed back into a
                            // domain Form, so the form's own helpers can read the data.
                            NORRIRA.Forms.Domain.Entities.Form form = NORRIRA.Forms.Domain.Common.Helpers.FormSerializer.FromJson(JsonSerializer.Serialize(appForm.FormData));
                            var dataSource = new Interface.Adapter.Providers.DictionaryDataSource(dataToSubmit);
                             // If GetImagePaths returns null, imagePaths becomes null, and
                             // SubmitFormData carries that null.
                             imagePaths = form.GetImagePaths(dataSource)?.ToList();                            
                            // The values to submit are replaced by what FormHelper derives from
                            // the form and the stored data.
                            dataToSubmit = NORRIRA.Forms.Domain.Common.Helpers.FormHelper.GetFormData(form, dataSource);
                        }
                    }
                    await sender.Send(new LogEvent()
                    {
                        Message = "Build data",
                        EventName = nameof(SubmitPendingFormData) + "." + nameof(Handle)
                    }, cancellationToken);

                    // Locations are optional. A missing start or end location sends null latitude
                    // and longitude for that point.
                    SubmitFormData submitFormData = new SubmitFormData()
                    {                      
                        FormData = dataToSubmit,
                        RequestId = data.RequestId,
                        Metadata = metaData.MetaData,
                        FormId = metaData.FormId,
                        FormUniqueId = metaData.FormUniqueId,
                        FormVersionId = metaData.FormVersionId,
                        ImagePaths = imagePaths,
                        StartedOn = data.StartedOn,
                        CompletedOn = data.CompletedOn,
                        EndLongitude = data.EndLocation?.Longitude,
                        EndLatitude = data.EndLocation?.Latitude,
                        LastModifiedOn = data.ModifiedOn,
                        StartLatitude = data.StartLocation?.Latitude,
                        StartLongitude = data.StartLocation?.Longitude
                    };
                    Console.WriteLine("Sending submit request");
                    await sender.Send(new LogEvent()
                    {
                        Message = "Pre submit",
                        EventName = nameof(SubmitPendingFormData) + "." + nameof(Handle)
                    }, cancellationToken);
                    // PreSubmit receives the fully built request together with the stored record,
                    // just before the request is sent.
                    await _metaDataBuilder.PreSubmit(submitFormData, data);
                    await sender.Send(new LogEvent()
                    {
                        Message = "Send to API Handler",
                        EventName = nameof(SubmitPendingFormData) + "." + nameof(Handle)
                    }, cancellationToken);
                    // The sender dispatches the request, and the response it returns decides the
                    // record's new status and cloud id.
                    var submitResult = await sender.Send(submitFormData, cancellationToken);
                    await sender.Send(new LogEvent()
                    {
                        Message = "Response from API Handler",
                        EventName = nameof(SubmitPendingFormData) + "." + nameof(Handle)
                    }, cancellationToken);

                    // The record takes whatever status the response reports, and only Completed
                    // also sets SubmittedOn. A reported Pending, InProgress or Failed leaves the
                    // record eligible for the next run.
                    data.SubmissionResult = submitResult.SubmissionResult;
                    data.CloudId = submitResult.Id;
                    if (submitResult.SubmissionResult == SubmissionResultType.Completed)
                    {
                        data.SubmittedOn = DateTimeOffset.UtcNow;
                    }
                    // A failure while reporting the status is logged here and rethrown. The outer
                    // catch then marks the record Failed, even when the server reported Completed.
                    try
                    {
                        await sender.Send(new LogEvent()
                        {
                            Message = "Send response status",
                            EventName = nameof(SubmitPendingFormData) + "." + nameof(Handle)
                        }, cancellationToken);
                        Console.WriteLine("Sending update submit status");
                        await sender.Send(new UpdateSubmitStatus()
                        {
                            FormDataSubmitResponse = submitResult,
                            Id = data.RequestId,
                        }, cancellationToken);
                    }
                    catch (Exception ex)
                    {
                        await sender.Send(new LogEvent()
                        {
                            Message = "Something went wrong first point " + ex.Message,
                            EventName = nameof(SubmitPendingFormData) + "." + nameof(Handle)
                        }, cancellationToken);
                        Console.WriteLine(ex.Message);
                        Console.WriteLine(ex.StackTrace);
                        throw;
                    }

                }
                catch (Exception ex)
                {
                    // If this log call or the status report below throws, the exception leaves
                    // Handle once the finally block has saved the record. The remaining records in
                    // the batch are then not processed.
                    await sender.Send(new LogEvent()
                    {
                        Message = "Something went wrong second point " + ex.Message,
                        EventName = nameof(SubmitPendingFormData) + "." + nameof(Handle)
                    }, cancellationToken);
                    Console.WriteLine(ex.Message);
                    Console.WriteLine(ex.StackTrace);
                    // Any failure in building, sending or reporting ends as Failed with a new
                    // request time, which puts it behind the other pending records above.
                    data.SubmissionResult = SubmissionResultType.Failed;                    
                    data.SubmitReQuestedOn = DateTimeOffset.UtcNow;
                    // The failure report carries the exception's message and stack trace in place
                    // of a server response.
                    await sender.Send(new UpdateSubmitStatus()
                    {
                        FormDataSubmitResponse = new FormDataSubmitResponse()
                        {
                            SubmissionResult = SubmissionResultType.Failed,
                            Message = ex.Message,
                            StackTrace = ex.StackTrace
                        },
                        Id = data.RequestId,
                    }, cancellationToken);
                }
                finally
                {
                    // Runs on success and on failure, persisting the record's final status, cloud
                    // id and timestamps.
                    appFormDataRepository.Update(data);
                }
            }
        }
    }
}
