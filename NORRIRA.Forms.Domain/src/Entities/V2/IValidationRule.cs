/*
 * Declares a rule that tests a string value and exposes the message to show on failure.
 */
namespace NORRIRA.Forms.Domain.Entities.V2;

public interface IValidationRule
{
	string ErrorMessage { get; }
	bool Validate(string value);
}
