// Stands in for the maker's icon button (LANBERO.Mobile.Infrastructure.Controls.LANBEROIcon and LANBEROIconProperties):
// a Border holding an image; a tap runs Command; Color is the border's stroke.
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace LANBERO.Mobile.Infrastructure.Controls
{
    public static class LANBEROIconProperties
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create("Command", typeof(ICommand), typeof(LANBEROIcon));
    }

    public class LANBEROIcon : Border
    {
        public static readonly BindableProperty ImageSourceProperty =
            BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(LANBEROIcon));

        public static readonly BindableProperty TintColorProperty =
            BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(LANBEROIcon));

        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(LANBEROIcon),
                propertyChanged: (b, _, n) => ((LANBEROIcon)b).Stroke = n as Color);

        public LANBEROIcon()
        {
            var image = new Image();
            image.SetBinding(Image.SourceProperty, new Binding(nameof(ImageSource), source: this));
            Content = image;
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(Command), source: this));
            GestureRecognizers.Add(tap);
        }

        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(LANBEROIconProperties.CommandProperty);
            set => SetValue(LANBEROIconProperties.CommandProperty, value);
        }
    }
}
