/*
 * Defines an image upload field with an image type, a key and optional minimum and maximum image
 * counts. The constructor sets FieldType to ImageUpload.
 */
namespace NORRIRA.Forms.Domain.Entities;

using System.Text.Json.Serialization;
using Shared.Enums;

public class ImageField : FormField
{
    public ImageField()
    {
        FieldType = FieldType.ImageUpload;
    }

    public int ImageType { get; set; }
    public string? ImageKey { get; set; }
        
    public int? MaximumImages { get; set; }
    public int? MinimumImages { get; set; }

    public override Dictionary<string, object?> GenerateDictionary(object? value)
    {
        var fieldValue = value ?? PreloadedData.GetValueOrDefault(Id);
        // The value, or the preloaded data under Id, must be a Dictionary<string, string> with
        // both "filename" and "filePath" keys. Any other type, including a Dictionary<string,
        // object>, is rejected.
        if (fieldValue is not Dictionary<string, string> dict 
            || !dict.ContainsKey("filename") 
            || !dict.ContainsKey("filePath"))
        {
            throw new ArgumentException("Value must be a dictionary with 'filename' and 'filePath'.");
        }
        
        return new Dictionary<string, object?>
        {
            { Id, fieldValue }
        };
    }
}
