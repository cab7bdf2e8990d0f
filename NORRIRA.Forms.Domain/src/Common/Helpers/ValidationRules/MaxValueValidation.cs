using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Domain.Common.Helpers.ValidationRules;
public class MaxValueValidation
{
    public ValidationType Type => ValidationType.MaxValue;
    public double MaxValue { get; set; }
    public required string ErrorMessage { get; set; }
    public string Validate(string value)
    {
        // Text that does not parse as a number passes, so pair this rule with a numeric rule to
        // enforce it.
        double number;
        if (double.TryParse(value, out number) && number > MaxValue)
        {
            return ErrorMessage;
        }
        return string.Empty;
    }
}
