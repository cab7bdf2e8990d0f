/*
 * Declares a validation rule that can be linked to another and checks one key of string form data.
 */
using NORRIRA.Forms.Domain.Entities;

namespace NORRIRA.Forms.Domain.Common.Helpers.ValidationRules;

public interface IValidationRule
{
    bool Validate(ValidationRule rule, Dictionary<string, string> formDate, string key);
    IValidationRule? SetNext(IValidationRule handler);
}
