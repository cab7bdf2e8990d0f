// Stands in for the maker's entry with an icon (LANBERO.Mobile.Infrastructure.Controls.LANBEROEntry): an Entry beside an
// optional icon; DefaultText sets the shown text and HasFocus is raised when the entry gets focus.
using LANBERO.Mobile.Infrastructure.Common.Enums;
using Microsoft.Maui.Controls;

namespace LANBERO.Mobile.Infrastructure.Controls
{
    public class LANBEROEntry : ContentView
    {
        private readonly Entry _entry = new();
        private readonly Image _icon = new() { WidthRequest = 24, HeightRequest = 24 };
        private readonly Grid _grid = new() { ColumnSpacing = 5 };

        public event Action HasFocus;

        public LANBEROEntry()
        {
            _entry.Focused += (_, _) => HasFocus?.Invoke();
            _grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
            _grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            _grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
            Layout();
            Content = _grid;
        }

        public string Placeholder { get => _entry.Placeholder; set => _entry.Placeholder = value; }

        public ImageSource IconSource { get => _icon.Source; set => _icon.Source = value; }

        public bool IsPassword { get => _entry.IsPassword; set => _entry.IsPassword = value; }

        public string DefaultText { get => _entry.Text; set => _entry.Text = value; }

        public bool ShowIcon { get => _icon.IsVisible; set => _icon.IsVisible = value; }

        private IconHorizontalPosition _iconHorizontalPosition = IconHorizontalPosition.Start;

        public IconHorizontalPosition IconHorizontalPosition
        {
            get => _iconHorizontalPosition;
            set { _iconHorizontalPosition = value; Layout(); }
        }

        private void Layout()
        {
            _grid.Clear();
            _grid.Add(_icon, _iconHorizontalPosition == IconHorizontalPosition.Start ? 0 : 2, 0);
            _grid.Add(_entry, 1, 0);
        }
    }
}
