/*
 * Checks a string against rule types: each IValidationRule implementation tests one format, and
 * ValidationEvaluator looks each requested rule type up in a fixed table and gathers the error
 * messages of the ones that fail. Only RequiredValidator rejects blank input; the format checks
 * let empty or whitespace values through, so an optional field passes until something is entered.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;


namespace NORRIRA.Forms.Domain.Entities.V2
{
  

    public class RequiredValidator : IValidationRule
    {
        public string ErrorMessage => "This field is required.";
        public bool Validate(string value) => !string.IsNullOrWhiteSpace(value);
    }

    public class EmailValidator : IValidationRule
    {
        private readonly Regex _regex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.Compiled);
        public string ErrorMessage => "Invalid email format.";
        public bool Validate(string value) => string.IsNullOrWhiteSpace(value) || _regex.IsMatch(value);
    }

    public class PhoneNumberValidator : IValidationRule
    {
        /// <summary>
        /// Optional leading "+" then 7 to 15 digits and nothing else, so "+4712345678" passes but
        /// "123-4567" fails because of the dash.
        /// </summary>
        private readonly Regex _regex = new Regex(@"^\+?\d{7,15}$", RegexOptions.Compiled);
        public string ErrorMessage => "Invalid phone number format.";
        public bool Validate(string value) => string.IsNullOrWhiteSpace(value) || _regex.IsMatch(value);
    }

    public class MinLengthValidator : IValidationRule
    {
        private readonly int _minLength;
        public MinLengthValidator(int minLength) { _minLength = minLength; }
        public string ErrorMessage => $"Value must be at least {_minLength} characters long.";
        /// <summary>
        /// Length counts every character, spaces included, so with 6 "ab cd " passes.
        /// </summary>
        public bool Validate(string value) => string.IsNullOrWhiteSpace(value) || value.Length >= _minLength;
    }

    public class ValidationEvaluator
    {
        private readonly Dictionary<string, IValidationRule> _validators;

        public ValidationEvaluator()
        {
            // Keys use the default case-sensitive comparer and must match rule.Type exactly, so
            // "required" or "MinLength:8" finds no entry; the length check exists only for 6.
            _validators = new Dictionary<string, IValidationRule>
            {
                { "Required", new RequiredValidator() },
                { "Email", new EmailValidator() },
                { "Phone", new PhoneNumberValidator() },
                { "MinLength:6", new MinLengthValidator(6) }
            };
        }
        public List<string> ValidateField(string fieldId, string value, List<ValidationRule> rules)
        {
            var errors = new List<string>();

            // A null rules list throws here; an empty one returns no errors.
            foreach (var rule in rules)
            {
                // Unknown rule types are skipped without error, and the rule's Value and
                // ErrorMessage are never read here.
                if (_validators.TryGetValue(rule.Type, out var validator))
                {
                    if (!validator.Validate(value))
                    {
                        // The message comes from the validator, one per failing rule, in the order
                        // the rules are listed.
                        errors.Add(validator.ErrorMessage);
                    }
                }
            }

            return errors;
        }
    }
}
