namespace NORRIRA.Forms.Domain.Common.FormBuilder.Handlers;
public static class FormHandlerFactory
{
    /// <summary>
    /// Builds the chain input, section, image, list, segment, toggle; the first handler that
    /// recognises a request decides the item.
    /// </summary>
    public static IFormHandler CreateFormHandlerChain()
    {
        var inputHandler = new InputFormHanlder();
        inputHandler.SetNext(new SectionFormHandler())
            .SetNext(new ImageFormHandler())
            .SetNext(new ListFormHanlder())
            .SetNext(new SegmentFormHandler())
            .SetNext(new ToggleFormHandler());

        return inputHandler;
    }
}
