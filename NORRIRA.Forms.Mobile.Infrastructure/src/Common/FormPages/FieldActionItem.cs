/*
 * Models a field's action button. Text and Command are bindable, and ActionCommand runs the bound
 * Command, with a null parameter, only when one is set and CanExecute returns true.
 */
using System.Windows.Input;

namespace NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;

public class FieldActionItem : BindableObject
{
    public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(FieldActionItem));

    public static BindableProperty CommandProperty = BindableProperty.Create(nameof(Command),
        typeof(ICommand),
        typeof(FieldActionItem),
        propertyChanged: (bindable, old, newValue) =>
        {
        });

    public string ActionIcon { get; set; }

    public Command ActionCommand { get; set; }


    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public FieldActionItem()
    {
        ActionCommand = new Command(OnActionCommand);
    }

    private void OnActionCommand()
    {
        if (Command?.CanExecute(null) == true)
		{
            Command.Execute(null);
		}
    }
}
