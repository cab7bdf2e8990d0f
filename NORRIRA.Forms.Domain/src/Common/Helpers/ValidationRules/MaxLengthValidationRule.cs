using NORRIRA.Forms.Domain.Entities;

namespace NORRIRA.Forms.Domain.Common.Helpers.ValidationRules;
public class MaxLengthValidationRule : ValidationRuleHandler
{
    public override bool Validate(ValidationRule rule, Dictionary<string, string> formData, string key)
    {
        if (rule.Rule.StartsWith("maxlength:"))
        {
            // Example: "maxlength:10" gives 10; a suffix that is not a number makes int.Parse
            // throw.
            int maxLength = int.Parse(rule.Rule.Split(':')[1]);
            // Indexing the dictionary throws when the answer key is absent.
            if (formData[key].Length > maxLength)
                return false;
            return true;
        }
        return base.Validate(rule, formData, key);
    }
}
