/*
 * Enumerates the kinds of value an input takes: text, number, date or time.
 */
namespace NORRIRA.Forms.Domain.Entities.V2;

public enum InputType
{
    Text,
    Number,
    Date,
    Time
}
