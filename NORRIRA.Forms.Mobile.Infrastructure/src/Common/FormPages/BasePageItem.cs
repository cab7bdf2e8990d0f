/*
 * Holds the state every form field shares: its id, element, the bindable visibility and error
 * flags, and the dependency rule that can show, hide or disable it. Subclasses supply the value
 * through GetValue, and SendValueChanged reports it to the persistence and value-change events.
 * OnDependencyChanged asks OnCheckDependency to evaluate DependencyCondition and moves
 * ItemVisibility. That sets IsVisible, which raises OnVisibilityChange.
 */
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Mobile.Infrastructure.Events;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;

public abstract class BasePageItem : BindableObject, IDisposable
{
	public static BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible),
		typeof(bool),
		typeof(PageItem),
		true,
		propertyChanged: (bindable, oldValue, newValue) =>
		{
			var pageItem = (PageItem)bindable;
			pageItem.OnVisibilityChange?.Invoke(pageItem);
		});

	private static BindableProperty HasErrorProperty = BindableProperty.Create(nameof(HasError),
		typeof(bool),
		typeof(PageItem),
		true,
		propertyChanged: (bindable, oldValue, newValue) =>
		{
			var pageItem = (PageItem)bindable;
		});

	/// <summary>
	/// Show and Enable make the item visible, while Hide and Disable hide it. Any other ActionType
	/// leaves IsVisible as it is.
	/// </summary>
	public static BindableProperty ItemVisibilityProperty = BindableProperty.Create(nameof(ItemVisibility),
		typeof(ActionType),
		typeof(PageItem),
		ActionType.Show,
		propertyChanged: (bindable, oldValue, newValue) =>
	{
		var pageItem = (BasePageItem)bindable;

		switch (pageItem.ItemVisibility)
		{
			case ActionType.Show:
				pageItem.IsVisible = true;
				break;
			case ActionType.Hide:
			case ActionType.Disable:
				pageItem.IsVisible = false;
				break;
			case ActionType.Enable:
				pageItem.IsVisible = true;
				break;
		}
	});

	public event Func<string, ActionType, Task>? OnStateChanged;

	public event Func<Dictionary<string, object>, Task>? OnPersistData;

	public event Func<PageItemValueChangedEventArgs, Task>? OnValueChange;

	public event Func<string, Task<bool>>? OnCheckDependency;

	public event Action<BasePageItem>? OnVisibilityChange;

	protected BasePageItem(string fieldId, string element)
	{
		FieldId = fieldId;
		Element = element;
	}

	public string FieldId { get; init; }

	public string IdPrefix { get; set; }

	/// <summary>
	/// Example: IdPrefix "sec1" and FieldId "name" give "sec1.name". A null, empty or blank prefix
	/// yields FieldId alone.
	/// </summary>
	public string GetFullId()
	{
		return string.IsNullOrWhiteSpace(IdPrefix) ?
			FieldId : $"{IdPrefix}.{FieldId}";
	}


	public string Element { get; init; }

	/// <summary>
	/// The resting visibility that OnDependencyChanged falls back to when the condition is not met.
	/// ItemVisibility holds the current one.
	/// </summary>
	public ActionType Visibility { get; set; } = ActionType.Show;

	public ActionType ItemVisibility
	{
		get => (ActionType)GetValue(ItemVisibilityProperty);
		set => SetValue(ItemVisibilityProperty, value);
	}

	public ActionType? DependencyAction { get; init; }

	public string? DependencyCondition { get; set; }

	protected IPageMediator? PageMediator { get; private set; }

	public bool IsPageViewItem { get; set; } = true;

	public void SetMediator(IPageMediator pageMediator)
	{
		PageMediator = pageMediator;
	}

	/// <summary>
	/// Neither handler is awaited. The persisted dictionary is keyed by FieldId, not by GetFullId.
	/// </summary>
	protected void SendValueChanged()
	{
		OnPersistData?.Invoke(new Dictionary<string, object>()
		{
			{ FieldId, GetValue() }
		});
		OnValueChange?.Invoke(new PageItemValueChangedEventArgs(this, GetValue(), this.FieldId));
	}

	/// <summary>
	/// Does nothing unless both a checker and a condition are set. Example: with Visibility Hide
	/// and DependencyAction Show, a met condition gives Show and an unmet one returns to Hide. A
	/// null DependencyAction counts as Show. Only an actual change updates ItemVisibility and then
	/// awaits OnStateChanged and OnValueChange, in that order. Exceptions are caught and their
	/// stack trace is written to the console.
	/// </summary>
	public async Task OnDependencyChanged(PageItemValueChangedEventArgs arg)
	{
		try
		{
			if (OnCheckDependency != null && DependencyCondition != null)
			{
				var conditionMet = await OnCheckDependency(DependencyCondition);
				var currentVisibility = this.ItemVisibility;
				var nextVisibility = this.ItemVisibility;
				if (conditionMet)
					nextVisibility = DependencyAction ?? ActionType.Show;
				else
					nextVisibility = this.Visibility;

				if (nextVisibility != currentVisibility)
				{
					ItemVisibility = nextVisibility;
					if (OnStateChanged != null)
					{
						await OnStateChanged?.Invoke(FieldId, ItemVisibility);
					}

					if (OnValueChange != null)
						await OnValueChange?.Invoke(new PageItemValueChangedEventArgs(this, GetValue(), this.FieldId));
				}
			}
		}
		catch (Exception ex)
		{
			Console.WriteLine(ex.StackTrace);
		}
	}

	/// <summary>
	/// Clears only the OnValueChange subscribers, such as those added by the mediator's Register.
	/// The other events keep theirs.
	/// </summary>
	public void Dispose()
	{
		OnValueChange = null;
	}

	public bool IsVisible
	{
		get { return (bool)GetValue(IsVisibleProperty); }
		set { SetValue(IsVisibleProperty, value); }
	}

	public bool HasError
	{
		get { return (bool)GetValue(HasErrorProperty); }
		set { SetValue(HasErrorProperty, value); }
	}

	public Dependency? Dependency { get; set; }

	protected abstract object GetValue();
}
