/*
 * Builds the ordered handler chain used for every field, including the fields nested inside
 * sections.
 */
namespace NORRIRA.Forms.Mobile.Infrastructure.Controls.FieldHandlers;

public static class FieldHandlerFactory
{
    public static IHandler BuildPageItemHandler()
    {
        var baseHandler = new TextFieldHandler(); //Input, TextArea
        // Order matters because the first handler whose type matches builds the item. A field type
        // that matches none of them ends in an exception at the end of the chain.
        baseHandler.SetNext(new FileFieldHandler()) //File, Image
            .SetNext(new SegmentFieldHandler())//Segment
            .SetNext(new ListsFieldHandler())//Lists
            .SetNext(new BooleanFieldHandler())//Boolean, Toggle
            .SetNext(new DateFieldHandler())//Date
            .SetNext(new SingleChoiceFieldHandler())//Radio, Lists
            .SetNext(new MultipleChoiceFieldHandler()) //Checkbox
            .SetNext(new SectionHandler());//Section
        return baseHandler;
    }
}
