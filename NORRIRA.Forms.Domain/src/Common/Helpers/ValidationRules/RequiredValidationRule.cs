using NORRIRA.Forms.Domain.Entities;

namespace NORRIRA.Forms.Domain.Common.Helpers.ValidationRules;
public class RequiredValidationRule : ValidationRuleHandler
{
    public override bool Validate(ValidationRule rule, Dictionary<string, string> formData, string key)
    {
        // Check if the validation rule is "required"
        if (rule.Rule == "required")
        {
            // If data is null, empty, or whitespace, validation fails
            if (string.IsNullOrWhiteSpace(formData[key]))
                return false;

            return true;
        }

        return base.Validate(rule, formData, key);
    }
}
