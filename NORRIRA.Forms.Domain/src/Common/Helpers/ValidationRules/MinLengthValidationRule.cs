using NORRIRA.Forms.Domain.Entities;

namespace NORRIRA.Forms.Domain.Common.Helpers.ValidationRules;
public class MinLengthValidationRule : ValidationRuleHandler
{
    public override bool Validate(ValidationRule rule, Dictionary<string, string> formData,string key)
    {
        if (rule.Rule.StartsWith("minlength:"))
        {
            // Example: "minlength:3" rejects "ab"; a malformed suffix makes int.Parse throw.
            int minLength = int.Parse(rule.Rule.Split(':')[1]);
            if (formData[key].Length < minLength)
                return false;
            return true;
        }
        return base.Validate(rule, formData, key);

    }
}
