using System;
using System.Collections.Generic;
using System.Linq;
using NORRIRA.Forms.Domain.Common.Helpers.ValidationRules;
using NORRIRA.Forms.Domain.Entities;

namespace NORRIRA.Forms.Domain.Common.Helpers
{
    /// <summary>
    /// Checks string answers against every field's required flag and its validation rules.
    /// </summary>
    public class FormValidator
    {
        private Form? _form;
        private Dictionary<string, string>? _formData;
        private IValidationRule? validationRuleHandler;
        /// <summary>
        /// Wires the rules into one chain beginning with the required rule; each rule string is
        /// passed down until a rule claims it.
        /// </summary>
        public static FormValidator CreateValidator(Form form, Dictionary<string, string> formData)
        {
            IValidationRule requiredValidation = new RequiredValidationRule();
            var minValueValidationRule = new MinValueValidationRule();
            var maxValueValidationRule = new MaxValueValidationRule();
            var minLengthValidationRule = new MinLengthValidationRule();
            var maxLengthValidationRule = new MaxLengthValidationRule();
            var alphaValidationRule = new AlphaValidationRule();
            var numericValidationRule = new NumericValidationRule();
            var regexValidationRule = new RegexValidationRule();

            // Configurar la cadena de responsabilidad
            requiredValidation.SetNext(minValueValidationRule)
                              .SetNext(maxValueValidationRule)
                              .SetNext(minLengthValidationRule)
                              .SetNext(maxLengthValidationRule)
                              .SetNext(alphaValidationRule)
                              .SetNext(numericValidationRule)
                              .SetNext(regexValidationRule);
            return new FormValidator()
            {
                _form = form,
                _formData = formData,
                validationRuleHandler = requiredValidation
            };
        }
        public List<string> Validate()

        {
            if(_form == null)
            {
                throw new Exception("Form requires an instance");
            }

            List<string> errors = new List<string>();
            // The filter throws when form data is missing, so a validator without data fails at
            // enumeration.
            var fieldsToValidate = _form.GetFields().Where((field) => ShouldValidateField(field));
            foreach (var field in fieldsToValidate)
            {

                ValidateField(field, errors);
            }
            return errors;
        }
        private bool ShouldValidateField(ViewItem field)
        {

            if (_formData == null)
            {
                throw new Exception("Form data is required");
            }
            return true;
        }

        private void ValidateField(ViewItem viewItem, List<string> errors)
        {
            if (_formData == null)
            {
                throw new Exception("Form data is required");
            }
            if (viewItem is FormField formField)
            {
                if (formField.IsRequired)
                {
                    // Here an answer holding only spaces passes, whereas the "required" rule in
                    // the chain rejects it.
                    if (!_formData.ContainsKey(formField.Id) || String.IsNullOrEmpty(_formData[formField.Id]))
                        errors.Add($"{formField.Label} is required.");
                }


                if (validationRuleHandler == null)
                {
                    throw new Exception("No validation rule handler specified");
                }


                // The rules index the answer by key, so one absent from the data is given to them as
                // an empty answer.
                var answers = _formData.ContainsKey(formField.Id) ? _formData : new Dictionary<string, string>(_formData) { [formField.Id] = string.Empty };
                foreach (var validation in formField.Validations)
                {
                    // The handler returns false for a rule no link recognises, so an unknown rule
                    // string always adds its error.
                    if (validationRuleHandler.Validate(validation, answers, formField.Id))
                    {
                        continue;
                    }
                    errors.Add(validation.ErrorMessage);
                }
            }

        }
    }
}
