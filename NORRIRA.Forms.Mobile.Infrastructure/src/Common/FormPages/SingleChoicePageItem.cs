/*
 * Page item that carries a list of string options given at construction.
 */
namespace NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;

public class SingleChoicePageItem : PageItem
{
    public SingleChoicePageItem(string fieldId, string element, List<string> options) : base(fieldId, element)
    {
        this.Options = options;
    }

    public List<string> Options { get; init; }
}
