using NORRIRA.Forms.Domain.Entities;

namespace NORRIRA.Forms.Domain.Common.Helpers.ValidationRules;
public class MaxValueValidationRule : ValidationRuleHandler
{
    public override bool Validate(ValidationRule rule, Dictionary<string, string> formData, string key)
    {
        if (rule.Rule.StartsWith("max:"))
        {
            // Example: "max:100" rejects "150" and accepts "abc", because answers that do not
            // parse as int pass.
            int maxValue = int.Parse(rule.Rule.Split(':')[1]);
            int value;
            if (int.TryParse(formData[key], out value) && value > maxValue)
                return false;
            return true;
        }
        return base.Validate(rule, formData, key);
    }
}
