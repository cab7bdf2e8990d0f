using NORRIRA.Forms.Domain.Entities;

namespace NORRIRA.Forms.Domain.Common.Helpers.ValidationRules;
/// <summary>
/// Base link of the rule chain; a rule string no link recognises ends as false.
/// </summary>
public abstract class ValidationRuleHandler : IValidationRule
{
    private IValidationRule? _nextValidator;
    public IValidationRule SetNext(IValidationRule handler)
    {
        // Appends at the tail and returns this, so chained SetNext calls build one list in call
        // order.
        if (this._nextValidator == null)
        {
            this._nextValidator = handler;
            return this;
        }
        this._nextValidator.SetNext(handler);
        return this;
    }
    public virtual bool Validate(ValidationRule rule, Dictionary<string, string> formData, string key)
    {
        return this._nextValidator is not null && this._nextValidator.Validate(rule, formData, key);
    }
}
