using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Domain.Common.Helpers.ValidationRules;
public class RequiredValidation : IValidation
{
    public ValidationType Type => ValidationType.Required;
    public required string ErrorMessage { get; set; }
    public string Validate(string value)
    {
        // An empty result means the value is present; only null or empty fail.
        if (!string.IsNullOrEmpty(value))
        {
            return string.Empty;
        }
        return ErrorMessage;
    }
}
