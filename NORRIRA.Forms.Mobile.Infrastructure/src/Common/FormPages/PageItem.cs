/*
 * Concrete field item that keeps its value in the bindable Value property. Every change is
 * reported through the base class's persistence and value-change events.
 */
using System.Collections.ObjectModel;
using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;

public class PageItem : BasePageItem
{
    public string Placeholder { get; init; } = string.Empty;

	public string Label { get; init; } = string.Empty;

	public ObservableCollection<FieldActionItem> Actions { get; set; } = [];

	public PageItem(string fieldId, string element)
		: base(fieldId, element)
	{

	}

	public FieldType FieldType { get; init; }

    public DataTemplate DataTemplate { get; init; }

    protected override object GetValue() => this.Value;

    /// <summary>
    /// When the value differs, the Value change callback also calls SendValueChanged, so listeners
    /// are notified twice. Assigning the same object again, such as a list changed in place,
    /// notifies them only through this call.
    /// </summary>
    public void SetValue(object value)
	{
		this.Value = value;
		SendValueChanged();
	}		

	public static BindableProperty ValueProperty = BindableProperty.Create(nameof(Value),
		typeof(object),
		typeof(PageItem),
		null,
		propertyChanged: (bindable, o, v) =>
		{
			var pageItem = (PageItem)bindable;
			pageItem.SendValueChanged();
		});

    public object Value
    {
        get
        {
			return GetValue(ValueProperty);
        }
        set
        {
			SetValue(ValueProperty, value);
        }
    }

    /// <summary>
    /// Shallow copy: reference members such as Actions and the event subscriptions are shared with
    /// the original.
    /// </summary>
    public virtual PageItem Clone()
    {
        return (PageItem)this.MemberwiseClone();
    }
}
