using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Domain.Common.Helpers.ValidationRules;
public class MaxLengthValidation : IValidation
{
    public ValidationType Type => ValidationType.MaxLength;
    public int MaxLength { get; set; }
    public required string ErrorMessage { get; set; }
    public string Validate(string value)
    {
        // An empty result means the value passed; a value of exactly MaxLength characters passes.
        if (value.Length <= MaxLength)
        {
            return string.Empty;
        }
        return ErrorMessage;
    }
}
