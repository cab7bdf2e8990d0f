using System.Text.RegularExpressions;

namespace NORRIRA.Forms.Domain.Common.Helpers.ValidationRules;
public partial class AlphaValidationRule : ValidationRuleHandler
{
    public override bool Validate(Entities.ValidationRule rule, Dictionary<string, string> formData, string key)
    {
        if (rule.Rule == "alpha")
        {
            // Only ASCII letters pass; spaces, accented letters and an empty value are all
            // rejected.
            if (!MyRegex().IsMatch(formData[key]))
                return false;
            return true;
        }
        return base.Validate(rule, formData, key);
    }

    [GeneratedRegex(@"^[a-zA-Z]+$")]
    private static partial Regex MyRegex();
}
