/*
 * Declares version-two form operations: creating forms or variants from an optional source, adding
 * versions, updating, evaluating dependencies against user data and validating input into a list
 * of strings.
 */
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Domain.Entities.V2;

namespace NORRIRA.Forms.Application.Services.V2;
public interface IFormService
{
    Form CreateForm(string name, bool isVariant, Guid? sourceFormId = null);
    FormVersion CreateNewVersion(Guid formId);
    void UpdateForm(Guid formId, Form updatedForm, bool createNewVersion);
    DependencyState EvaluateDependencies(Guid formId, Dictionary<string, object> userData);
    List<string> ValidateFormInput(Guid formId, Dictionary<string, string> inputData);
}
