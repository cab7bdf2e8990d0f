/*
 * Builds a filled record's form reference from its request id alone, deciding by the id's shape. A
 * GUID becomes the form id with no version. A 24-character hex string is looked up as a stored
 * form through the mediator, and that form's ids and version are copied. Any other id gives empty
 * metadata, and PreSubmit adds nothing.
 */
using LiteDB;
using MediatR;
using NORRIRA.Forms.Mobile.Application.Repository;
using NORRIRA.Forms.Mobile.Application.Common.Models;
using NORRIRA.Forms.Mobile.Application.UseCases.api.FormsUsecase.Commands;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries;
using NORRIRA.Forms.Mobile.Domain.Entities;

namespace NORRIRA.Forms.Mobile.Application.Common.Services
{
    /// <summary>
    /// Default metadata: the request id is either the id of a form stored on the device or the
    /// server id of the form.
    /// </summary>
    public class MetaDataBuilder(ISender sender) : IMetaDataBuilder
    {
        public async Task<FormMetaData> Build(string requestId)
        {
            var metaData = new FormMetaData();
            // A GUID request id returns here with FormVersionId 0 and no AppForm.
            if (Guid.TryParse(requestId, out Guid formId))
            {
                metaData.FormId = formId;
                return metaData;
            }
            // A null id fails TryParse and this length check, so it yields empty metadata without
            // throwing.
            if (requestId?.Length == 24 && requestId.All(Uri.IsHexDigit))
            {
                AppForm appForm = await sender.Send(new GetAppForm { Id = requestId });
                // If no stored form is found, the metadata stays empty rather than failing.
                if (appForm != null)
                {
                    metaData.AppForm = appForm;
                    metaData.FormId = appForm.FormId;
                    metaData.FormVersionId = appForm.FormVersionId;
                    metaData.FormUniqueId = appForm.FormUniqueId;
                }
            }
            return metaData;
        }

        public Task PreSubmit(SubmitFormData submitFormData, AppFormData data) => Task.CompletedTask;
    }
}
