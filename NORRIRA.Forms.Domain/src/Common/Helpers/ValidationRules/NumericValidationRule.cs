using System.Text.RegularExpressions;

namespace NORRIRA.Forms.Domain.Common.Helpers.ValidationRules;
public partial class NumericValidationRule : ValidationRuleHandler
{
    public override bool Validate(Entities.ValidationRule rule, Dictionary<string, string> formData, string key)
    {
        if (rule.Rule == "numeric")
        {
            // Only ASCII digits pass, so signs, decimal points and an empty value all fail.
            if (!MyRegex().IsMatch(formData[key]))
                return false;
            return true;
        }
        return base.Validate(rule, formData, key);
    }

    [GeneratedRegex("^[0-9]+$")]
    private static partial Regex MyRegex();
}
