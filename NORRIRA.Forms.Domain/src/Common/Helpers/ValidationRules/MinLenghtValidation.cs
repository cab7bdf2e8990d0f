using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Domain.Common.Helpers.ValidationRules;
public class MinLenghtValidation : IValidation
{
    public ValidationType Type => ValidationType.MinLength;
    public int MinLength { get; set; }
    public required string ErrorMessage { get; set; }
    public string Validate(string value)
    {
        // A value of exactly MinLength characters passes, and an empty result means it passed.
        if (value.Length >= MinLength)
        {
            return string.Empty;
        }
        return ErrorMessage;
    }
}
