namespace NORRIRA.Forms.Mobile.Infrastructure.Events;

/// <summary>
/// A page item's value change: the item, its new value and its field id.
/// </summary>
public class PageItemValueChangedEventArgs : EventArgs
{
    public PageItemValueChangedEventArgs(object? sender, object? newValue, string fieldId)
    {
        Sender = sender;
        NewValue = newValue;
        FieldId = fieldId;
    }

    public object? Sender { get; }

    public object? NewValue { get; }

    public string FieldId { get; }
}

/// <summary>
/// A step change of the navigation control.
/// </summary>
public class StepChangedEventArgs : EventArgs
{
    public StepChangedEventArgs(int oldIndex, int newIndex)
    {
        OldIndex = oldIndex;
        NewIndex = newIndex;
    }

    public int OldIndex { get; }

    public int NewIndex { get; }
}
