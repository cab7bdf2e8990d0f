/*
 * Describes a validation rule by title, key, rule text and validation type. Only the error message
 * is required, and it cannot change after initialization.
 */
using System.Text.Json.Serialization;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Domain.Entities;

public class ValidationRule
{
    public string Title { get; set; } = string.Empty;
    public string Key { get; set; } = string.Empty; // e.g. minLength
    public string Rule { get; set; } = string.Empty; // JS expression or key
    public required string ErrorMessage { get; init; }
    public ValidationType ValidationType { get; set; }
}
