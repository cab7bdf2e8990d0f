using System;

namespace NORRIRA.Forms.Domain.Entities.V2
{
    public class Validations
    {
    }

    public class ValidationRule
    {
        /// <summary>
        /// Must exactly match a key registered in ValidationEvaluator, or the rule is ignored.
        /// </summary>
        public string Type { get; set; } // "Required", "Email", "Phone", "MinLength:6", etc.
        public string Value { get; set; }
        public string ErrorMessage { get; set; } // Custom error message
    }
}
