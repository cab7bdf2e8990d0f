using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Domain.Common.Helpers.ValidationRules;
/// <summary>
/// Flags a value that parses as a date earlier than MinDate; unparseable text passes with an empty
/// result.
/// </summary>
public class MinDateValidation : IValidation
{
    public ValidationType Type => ValidationType.MinDate;
    public DateTime MinDate { get; set; }
    public required string ErrorMessage { get; set; }
    public string Validate(string value)
    {
        DateTime date;
        if (DateTime.TryParse(value, out date) && date < MinDate)
        {
            return ErrorMessage;
        }
        return string.Empty;
    }
}
