/*
 * Section field that groups child items. Validation is skipped when the section's own action says
 * to ignore it. Otherwise each child's dependency rule is checked by FieldId, and HasError is set
 * on each child and on the section.
 */
using System.Collections.ObjectModel;
using NORRIRA.Forms.Domain.Common;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Domain.Common.Expressions;
using NORRIRA.Forms.Interface.Adapter.Interfaces;
using NORRIRA.Forms.Interface.Adapter.Providers;
using NORRIRA.Forms.Mobile.Infrastructure.Controls.FieldHandlers;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;

public class SectionPageItem : PageItem
{
	public ObservableCollection<PageItem> Children { get; set; } = [];

	public SectionPageItem(string fieldId, string element)
		: base(fieldId, element)
	{

	}

	public bool HasMultiple { get; set; }
				
	public bool ValidateChildren(Form form, IDataSource dictionarySource, Func<string, ActionType>? actionHandler = null)
	{
		var hasValidAllChildren = true;

		//Exclude if the target page field is hidden. 
		var action = ValidationExpression.GetActionType(FieldId, form, dictionarySource, actionHandler);
		if (ActionExpression.ShouldIgnore(action)) return hasValidAllChildren;

		// Children are checked only through IsDependencyValid on their ids, without calling into
		// nested sections. Every child is visited, even after a failure.
		foreach (var childItem in this.Children)
		{
			var isValid = ValidationExpression.IsDependencyValid(childItem.FieldId, form, dictionarySource, actionHandler);

			childItem.HasError = !isValid;
			hasValidAllChildren &= isValid;
		}

		this.HasError = !hasValidAllChildren;
		return hasValidAllChildren;
	}

}
