using System.Text.RegularExpressions;
using NORRIRA.Forms.Domain.Entities;

namespace NORRIRA.Forms.Domain.Common.Helpers.ValidationRules;
public class RegexValidationRule : ValidationRuleHandler
{
    public override bool Validate(ValidationRule rule, Dictionary<string, string> formData, string key)
    {
        if (rule.Rule.StartsWith("regex:"))
        {
            // Extract regex pattern from the rule
            string regexPattern = rule.Rule.Split(new string[] { "regex:" }, StringSplitOptions.None)[1];
            // The pattern is everything after the first "regex:", colons included, and is taken
            // without anchors, so a partial match passes.
            if (!Regex.IsMatch(formData[key], regexPattern))
                return false;
            return true;
        }
        return base.Validate(rule, formData, key);
    }
}
