/*
 * Adds drawing defaults to FormField: stroke width 2 and background "White".
 */
using System.Dynamic;

namespace NORRIRA.Forms.Domain.Entities.V2;

public class SignatureField : FormField
{
    public int StrokeWidth { get; set; } = 2;
    public string BackgroundColor { get; set; } = "White";
}
