/*
 * Groups V2 fields inside an element that has its own label and order.
 */
using MongoDB.Bson.Serialization.Attributes;

namespace NORRIRA.Forms.Domain.Entities.V2;
public class FormSection : FormElement
{
    public List<FormField> Fields { get; set; }  = [];
}
