/*
 * Repeatable section field. It holds child SectionPageItem instances and adds a new one, built
 * from ChildTemplate and SectionFields, each time AddChildCommand runs. Validation is skipped when
 * this field's own action says to ignore it. Otherwise every child section validates itself, and
 * each child and this item are flagged through HasError.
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

public class MultiSectionPageItem : PageItem
{
	public ObservableCollection<SectionPageItem> Children { get; set; } = [];

	public MultiSectionPageItem(string fieldId, string element) : base(fieldId, element)
	{
		AddChildCommand = new Command(OnAddChildCommand);
	}

	public SectionPageItem ChildTemplate { get; set; }

	public Command AddChildCommand { get; }

	public Action<PageItem>? PostProcessAction { get; set; }

	public DictionaryDataSource DataSource { get; set; }

	public List<ViewItem> SectionFields { get; set; }

	/// <summary>
	/// Validates all child pages visible to the user.
	/// Outcome is evaluated based on the action type.
	/// </summary>
	public bool ValidateChildren(Form form, IDataSource dictionarySource, Func<string, ActionType>? actionHandler = null)
	{
		var hasValidAllChildren = true;

		//Exclude if the target page field is hidden. 
		var action = ValidationExpression.GetActionType(FieldId, form, dictionarySource, actionHandler);
		if (ActionExpression.ShouldIgnore(action)) return hasValidAllChildren;

		// There is no short-circuit: every child is validated and flagged, even after one has
		// failed.
		foreach (var childItem in this.Children)
		{
			var isValid = childItem.ValidateChildren(form, dictionarySource, actionHandler);
			childItem.HasError = !isValid;
			hasValidAllChildren &= isValid;
		}

		this.HasError = !hasValidAllChildren;
		return hasValidAllChildren;
	}

	/// <summary>
	/// The new Section copies the template's id, label, element, visibility and dependency; a
	/// missing dependency action becomes the enum default. CreateChild builds the child with an
	/// empty value dictionary. Nothing is added if there is no template or CreateChild returns
	/// null.
	/// </summary>
	private void OnAddChildCommand()
	{
		if (ChildTemplate == null)
			return;

		var newSection = new Section()
		{
			Id = ChildTemplate.FieldId,
			Label = ChildTemplate.Label,
			Element = ChildTemplate.Element,
			Visibility = ChildTemplate.Visibility,
			Dependency = new Dependency()
			{
				Action = ChildTemplate.DependencyAction ?? default,
				Condition = ChildTemplate.DependencyCondition
			},
			Order = 1,
			FieldType = ChildTemplate.FieldType,
			Fields = SectionFields
		};

		var newChildPage = SectionHandler.CreateChild(newSection,
		this,
		DataSource,
		new Dictionary<string, object>(),
		PostProcessAction);

		if (newChildPage == null)
			return;

		newChildPage.HasMultiple = false;
		Children.Add(newChildPage);
	}
}
