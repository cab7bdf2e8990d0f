/*
 * A bindable segment entry that holds a label and a selected flag. Both are stored as bindable
 * properties so bound views update when they change.
 */
using Microsoft.Maui.Controls;

namespace NORRIRA.Forms.Mobile.Infrastructure.Controls
{
    public class SegmentItem : BindableObject
    {
        public static readonly BindableProperty LabelProperty =
           BindableProperty.Create(nameof(Label), typeof(string), typeof(SegmentItem));

        public static readonly BindableProperty IsSelectedProperty =
            BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(SegmentItem));

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        /// <summary>
        /// Uses the bindable property default, false, until it is set.
        /// </summary>
        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }
    }
}
