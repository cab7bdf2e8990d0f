/*
 * A round image button built as a Border whose own BackgroundColor serves as the button face,
 * wrapping a transparent ImageButton inside a Grid. Bindable properties hold a color for each
 * state, the image, and a command with its parameter. The constructor wires the inner button's
 * Pressed, Released and Clicked events back to this Border, and it reacts to IsEnabled changes on
 * the Border itself. Pressing and releasing swap the background between the pressed and normal
 * colors. A click runs Command with CommandParameter only while the button is enabled and
 * CanExecute agrees.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace NORRIRA.Forms.Mobile.Infrastructure.Controls
{
    public class RoundedButton : Border
    {
        /// <summary>
        /// Receives all touches; it is created once in the constructor and is the only child of the
        /// content grid.
        /// </summary>
        private readonly ImageButton _imageButton;
        
        // Define bindable properties for state-specific backgrounds
        public static readonly BindableProperty NormalBackgroundColorProperty = 
            BindableProperty.Create(nameof(NormalBackgroundColor), typeof(Color), typeof(RoundedButton), null);
        
        public static readonly BindableProperty HoverBackgroundColorProperty = 
            BindableProperty.Create(nameof(HoverBackgroundColor), typeof(Color), typeof(RoundedButton), 
                Colors.Purple.WithLuminosity(0.8f));
        
        public static readonly BindableProperty DisabledBackgroundColorProperty = 
            BindableProperty.Create(nameof(DisabledBackgroundColor), typeof(Color), typeof(RoundedButton), 
                Colors.Gray);

        public static readonly BindableProperty PressedBackgroundColorProperty = 
             BindableProperty.Create(nameof(PressedBackgroundColor), typeof(Color), typeof(RoundedButton),
                Colors.Purple.WithLuminosity(0.6f));

        public static readonly BindableProperty ImageSourceProperty = 
            BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(RoundedButton), null);
        
        // Command property
        public static readonly BindableProperty CommandProperty = 
            BindableProperty.Create(nameof(Command), typeof(System.Windows.Input.ICommand), typeof(RoundedButton), null);
        
        // CommandParameter property
        public static readonly BindableProperty CommandParameterProperty = 
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(RoundedButton), null);

        /// <summary>
        /// Defaults to null; UpdateVisualState and the Released handler assign it straight to
        /// BackgroundColor, so an unset value leaves the face with no color while enabled.
        /// </summary>
        public Color NormalBackgroundColor
        {
            get => (Color)GetValue(NormalBackgroundColorProperty);
            set => SetValue(NormalBackgroundColorProperty, value);
        }

        public Color HoverBackgroundColor
        {
            get => (Color)GetValue(HoverBackgroundColorProperty);
            set => SetValue(HoverBackgroundColorProperty, value);
        }

        public Color DisabledBackgroundColor
        {
            get => (Color)GetValue(DisabledBackgroundColorProperty);
            set => SetValue(DisabledBackgroundColorProperty, value);
        }
        
        public Color PressedBackgroundColor
        {
            get => (Color)GetValue(PressedBackgroundColorProperty);
            set => SetValue(PressedBackgroundColorProperty, value);
        }

        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }
        
        // Command property accessor
        public System.Windows.Input.ICommand Command
        {
            get => (System.Windows.Input.ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
        
        // CommandParameter property accessor
        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public RoundedButton()
        {
            WidthRequest = 45;
            HeightRequest = 45;
            // Zero stroke and zero padding let the inner grid fill the whole rounded shape.
            StrokeThickness = 0;
            StrokeShape = new RoundRectangle { CornerRadius = 35 };            
            Padding = 0;
            
            // Transparent so the Border's BackgroundColor, which the state handlers change, shows
            // behind the image.
            _imageButton = new ImageButton
            {
                BackgroundColor = Colors.Transparent
            };
            
            // Pressed event handlers for the inner ImageButton
            _imageButton.Pressed += (_, _) => 
            { 
                // While disabled, the press is ignored so the disabled color stays in place.
                if (IsEnabled)    
                    BackgroundColor = PressedBackgroundColor; 
            };
            
            // When enabled, release goes back to NormalBackgroundColor, whatever color was shown
            // before the press.
            _imageButton.Released += (_, _) => 
            {
                if (IsEnabled)
                    BackgroundColor = NormalBackgroundColor;
            };
            
            // Setting source to this makes the inner Source follow ImageSource, including later
            // changes, without depending on BindingContext.
            _imageButton.SetBinding(ImageButton.SourceProperty, new Binding(nameof(ImageSource), source: this));
            
            // Clicks are routed to OnButtonClicked so that the command comes from this control's
            // own Command and CommandParameter.
            _imageButton.Clicked += OnButtonClicked;

            // Watch IsEnabled property changes to update visual state
            PropertyChanged += (s, e) => 
            {
                // Only IsEnabled is handled here; other property changes pass through.
                if (e.PropertyName == nameof(IsEnabled))
                {
                    UpdateVisualState();
                }
            };

            // The zero-padding Grid becomes the Border's content and holds the image button.
            Content = new Grid
            {
                Children = { _imageButton },
                Padding = 0
            };
            
            // Initial visual state
            UpdateVisualState();
        }

        /// <summary>
        /// Clicks are ignored while disabled. When Command is null, the null-conditional call
        /// yields null, which does not equal true, so nothing runs.
        /// </summary>
        private void OnButtonClicked(object sender, EventArgs e)
        {
            if (IsEnabled)
            {
                // Execute command if available
                if (Command?.CanExecute(CommandParameter) == true)
                {
                    // Reached only with a non-null command whose CanExecute returned true for the
                    // same parameter.
                    Command.Execute(CommandParameter);
                }
            }
        }

        /// <summary>
        /// Maps IsEnabled to a background. True gives NormalBackgroundColor and false gives
        /// DisabledBackgroundColor, which is gray by default. Runs once from the constructor and
        /// again on each IsEnabled change.
        /// </summary>
        private void UpdateVisualState()
        {
            if (IsEnabled)
            {
                // Set normal background color
                BackgroundColor = NormalBackgroundColor;
            }
            else
            {
                // Set disabled background color
                BackgroundColor = DisabledBackgroundColor;
            }
        
        }
    }
}
