/*
 * A create service whose pre-create and post-create hooks do nothing, so creating form data runs
 * only the steps in FormDataCreateBase.
 */
using MediatR;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDataDTO;

namespace NORRIRA.Forms.Application.Services.Implementations;

public class FormDataCreateService : FormDataCreateBase
{
    #region Public Constructors

    public FormDataCreateService(
        ISender sender,
        ILogger<FormDataCreateBase> logger)
        : base(sender, logger){}
    #endregion Public Constructors
    #region Public Methods
    /// <summary>
    /// Completes at once; neither the submission nor the request id is inspected.
    /// </summary>
    protected override Task PreCreateFormData(
        FormDataSubmit formDataSubmit,
        Guid? formId,
        object requestId)
    {
        return Task.CompletedTask;
    }

    protected override Task PostCreateFormData(object dataId, FormDataSubmit formDataSubmit)
    {
        return Task.CompletedTask;
    }
    #endregion Public Methods
}
