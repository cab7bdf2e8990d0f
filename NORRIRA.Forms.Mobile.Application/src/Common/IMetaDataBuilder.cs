using NORRIRA.Forms.Mobile.Application.Common.Models;
using NORRIRA.Forms.Mobile.Application.UseCases.api.FormsUsecase.Commands;
using NORRIRA.Forms.Mobile.Domain.Entities;

namespace NORRIRA.Forms.Mobile.Application.Repository
{
    /// <summary>
    /// Supplies the form and metadata of a filled-in record before it is submitted.
    /// </summary>
    public interface IMetaDataBuilder
    {
        Task<FormMetaData> Build(string requestId);
        Task PreSubmit(SubmitFormData submitFormData, AppFormData data);
    }
}
