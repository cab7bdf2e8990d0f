/*
 * Keeps a list of page items and attaches value-change handlers to them by field id.
 */
using NORRIRA.Forms.Mobile.Infrastructure.Events;

namespace NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;

public class PageMediator : IPageMediator
{		
	public List<PageItem> PageItems { get; } = [];

	/// <summary>
	/// Attaches only to the first item with a matching FieldId. An unknown id is ignored, so items
	/// must be added before Register is called.
	/// </summary>
	public void Register(string fieldId, Func<PageItemValueChangedEventArgs, Task> action)
	{
		var pageItem = PageItems.FirstOrDefault(x => x.FieldId == fieldId);
		if (pageItem != null)
		{
			pageItem.OnValueChange += action;				
		}
	}

	public void AddPageItem(params PageItem[] pageItems)
	{
		PageItems.AddRange(pageItems);
	}

	public void Reset()
	{
		PageItems.Clear();
	}
}
