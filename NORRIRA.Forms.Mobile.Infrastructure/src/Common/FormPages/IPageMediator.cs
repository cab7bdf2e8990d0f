/*
 * Declares how page items are added, handlers registered by field id, and state reset.
 */
using NORRIRA.Forms.Mobile.Infrastructure.Events;

namespace NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;

public interface IPageMediator
{
	void Register(string fieldId, Func<PageItemValueChangedEventArgs, Task> action);

	void AddPageItem(params PageItem[] pageItems);

	void Reset();
}
