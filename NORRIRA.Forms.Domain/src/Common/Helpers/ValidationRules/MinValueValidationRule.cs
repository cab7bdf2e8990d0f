using NORRIRA.Forms.Domain.Entities;

namespace NORRIRA.Forms.Domain.Common.Helpers.ValidationRules;
public class MinValueValidationRule : ValidationRuleHandler
{
    public override bool Validate(ValidationRule rule, Dictionary<string, string> formData, string key)
    {
        if (rule.Rule.StartsWith("min:"))
        {
            // Example: "min:18" rejects "17" and accepts "abc"; a malformed bound throws.
            int minValue = int.Parse(rule.Rule.Split(':')[1]);
            int value;
            if (int.TryParse(formData[key], out value) && value < minValue)
                return false;
            return true;
        }
        return base.Validate(rule, formData,key);

    }
}
