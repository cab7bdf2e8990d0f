/*
 * Declares a typed validation with an editable error message, applied to a string and returning a
 * string.
 */
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Domain.Entities;

public interface IValidation
{
	ValidationType Type { get; }
	string ErrorMessage { get; set; }
	string Validate(string value);
}
