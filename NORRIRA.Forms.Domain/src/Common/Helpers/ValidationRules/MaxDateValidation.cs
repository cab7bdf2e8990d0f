using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Domain.Common.Helpers.ValidationRules;
/// <summary>
/// Flags a value that parses as a date later than MaxDate; unparseable text passes with an empty
/// result.
/// </summary>
public class MaxDateValidation
{
    public ValidationType Type => ValidationType.MaxDate;
    public DateTime MaxDate { get; set; }
    public required string ErrorMessage { get; set; }
    public string Validate(string value)
    {
        DateTime date;
        if (DateTime.TryParse(value, out date) && date > MaxDate)
        {
            return ErrorMessage;
        }
        return string.Empty;
    }
}
