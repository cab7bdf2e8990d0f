using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Domain.Common.Helpers.ValidationRules;
public class MinValueValidation : IValidation
{
    public ValidationType Type => ValidationType.MinValue;

    public double MinValue { get; set; }
    public required string ErrorMessage { get; set; }
    public string Validate(string value)
    {
        // Text that does not parse as a number passes unchanged, so only parsed numbers below
        // MinValue fail.
        double number;
        if (double.TryParse(value, out number) && number < MinValue)
        {
            return ErrorMessage;
        }
        return string.Empty;
    }
}
