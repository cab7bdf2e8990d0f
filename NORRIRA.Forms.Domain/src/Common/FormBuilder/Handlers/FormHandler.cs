using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;

namespace NORRIRA.Forms.Domain.Common.FormBuilder.Handlers;
/// <summary>
/// Base link of the item-handler chain; unhandled items fall through to the next link, and the end
/// of the chain gives null.
/// </summary>
public abstract class FormHandler : IFormHandler
{
    private IFormHandler? _next;

    public IFormHandler SetNext(IFormHandler next)
    {
        _next = next;
        // Returns the handler just added, not this one, so chained calls append one after another.
        return _next;
    }

    public virtual ViewItem? Handle(FormViewItemRequestDto formViewItemRequestDto)
    {
        return _next?.Handle(formViewItemRequestDto);
    }
}
