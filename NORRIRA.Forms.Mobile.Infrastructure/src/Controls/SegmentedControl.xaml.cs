/*
 * Shows a row of selectable text segments built from a list of strings, keeps one of them selected
 * and mirrors that choice in a two-way SelectedValue. Setting Items rebuilds SegmentItems and
 * re-applies the current SelectedValue. Setting SelectedValue looks up the segment whose label
 * equals its string form. Taps and both of those paths go through ItemTappedCommand, which moves
 * the IsSelected flag to the new item and writes its label back to SelectedValue. Items and
 * IsFluid both set SegmentContainer's wrap mode, so whichever changed last decides it.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using NORRIRA.Forms.Mobile.Infrastructure.Common.Converters;

namespace NORRIRA.Forms.Mobile.Infrastructure.Controls;

public partial class SegmentedControl : ContentView
{
    #region Bindable properties

    public static readonly BindableProperty ItemsProperty =
        BindableProperty.Create(nameof(Items),
                                typeof(IList<string>),
                                typeof(SegmentedControl), defaultBindingMode: BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
                          {
                              if (bindable is SegmentedControl control)
                              {
                                  // A null list keeps the existing segments. A new list rebuilds
                                  // the segments and selects the one matching SelectedValue, if any.
                                  if (newValue != null)
                                  {
                                      // Reads Items rather than newValue; by the time this
                                      // callback runs they hold the same list. Each string becomes
                                      // one segment with that label.
                                      control.SegmentItems = new ObservableCollection<SegmentItem>(control.Items.Select(x => new SegmentItem()
                                      {
                                          Label = x
                                      }));
                                      // Cleared because the old segments are discarded; otherwise
                                      // OnItemTapped would compare against, and deselect, an item
                                      // that is no longer shown.
                                      control.SelectedItem = null;
                                      // If no label matches, the command receives null and nothing
                                      // is selected.
                                      if (control.SelectedValue != null)
                                          control.ItemTappedCommand.Execute(control.SegmentItems.FirstOrDefault(x => x.Label == control.SelectedValue.ToString()));

                                      // For example, three items wrap with ItemGrow 0, while one
                                      // or two items stay on one line with ItemGrow 1. This
                                      // overrides any wrap mode set earlier by IsFluid.
                                      if (control.SegmentItems.Count > 2)
                                      {
                                          control.SegmentContainer.Wrap = Microsoft.Maui.Layouts.FlexWrap.Wrap;
                                          control.ItemGrow = 0;
                                      }
                                      else
                                      {
                                          control.SegmentContainer.Wrap = Microsoft.Maui.Layouts.FlexWrap.NoWrap;
                                          control.ItemGrow = 1;
                                      }
                                  }
                              }
                          });

    public static readonly BindableProperty TemplateProperty =
        BindableProperty.Create(nameof(Template), typeof(DataTemplate), typeof(SegmentedControl), new DataTemplate(),
            BindingMode.OneWay);

    public static readonly BindableProperty IsFluidProperty =
        BindableProperty.Create(nameof(IsFluid), typeof(bool), typeof(SegmentedControl), false, BindingMode.OneWay, propertyChanged: OnIsFluidChanged);

    public static readonly BindableProperty ItemGrowProperty =
        BindableProperty.Create(nameof(ItemGrow), typeof(int), typeof(SegmentedControl), 0, BindingMode.OneWay);

    public static readonly BindableProperty SegmentItemsProperty = 
     BindableProperty.Create(nameof(SegmentItems), typeof(ObservableCollection<SegmentItem>), typeof(SegmentedControl), null,
         BindingMode.OneWay);

    public static readonly BindableProperty SelectedValueProperty =
     BindableProperty.Create(nameof(SelectedValue),
                             typeof(object),
                             typeof(SegmentedControl), defaultBindingMode: BindingMode.TwoWay, propertyChanged: (bindable, value, newValue) =>
                          {
                              if (bindable is SegmentedControl control)
                              {
                                  // A null value leaves the current selection as it is. Matching
                                  // uses ToString, so a value of 2 selects a segment labelled "2".
                                  // With duplicate labels, the first one wins.
                                  if (newValue != null)
                                  {
                                      var matchingItem = control.SegmentItems?.FirstOrDefault(x => x.Label == newValue.ToString());
                                      control.ItemTappedCommand.Execute(matchingItem);
                                  }
                              }
                          });

    public IList<string> Items
    {
        get => (IList<string>)GetValue(ItemsProperty);
        set => SetValue(ItemsProperty, value);
    }

    public ObservableCollection<SegmentItem> SegmentItems
    {
        get => (ObservableCollection<SegmentItem>)GetValue(SegmentItemsProperty);
        set => SetValue(SegmentItemsProperty, value);
    }

    public DataTemplate Template
    {
        get => (DataTemplate)GetValue(TemplateProperty);
        set => SetValue(TemplateProperty, value);
    }

    public bool IsFluid
    {
        get => (bool)GetValue(IsFluidProperty);
        set => SetValue(IsFluidProperty, value);
    }

    public int ItemGrow
    {
        get => (int)GetValue(ItemGrowProperty);
        set => SetValue(ItemGrowProperty, value);
    }
    public object SelectedValue // General value to return selected item
    {
        get => GetValue(SelectedValueProperty);
        set => SetValue(SelectedValueProperty, value);
    }

    #endregion Bindable properties

    #region Properties

    public ICommand ItemTappedCommand { get; }
    /// <summary>
    /// Holds the item whose IsSelected flag this control last set. It is null until the first
    /// selection and again after Items is replaced.
    /// </summary>
    public SegmentItem? SelectedItem { get; set; }

    #endregion Properties

    public SegmentedControl()
	{
        InitializeComponent();

        ItemTappedCommand = new Command<SegmentItem>(OnItemTapped);
    }

    private void OnItemTapped(SegmentItem tappedItem)
    {
        // Returning on the already selected item also ends the re-entrant call that is made when
        // SelectedValue is written below.
        if (tappedItem == null || tappedItem == SelectedItem)
        {
            return;
        }

        tappedItem.IsSelected = !tappedItem.IsSelected;

        if (SelectedItem != null)
        {
            SelectedItem.IsSelected = false;
        }

        // Assigned before SelectedValue so that the SelectedValue callback finds this same item
        // and returns at the guard above. Afterwards SelectedValue holds the label string, not the
        // value that was originally bound.
        SelectedItem = tappedItem;

        this.SelectedValue = tappedItem.Label;
    }

    /// <summary>
    /// True lets segments wrap onto several lines and false keeps them on one line. The next change
    /// to Items overrides this.
    /// </summary>
    private static void OnIsFluidChanged(BindableObject bindable, object oldValue, object newValue)
    {
        ((SegmentedControl)bindable).SegmentContainer.Wrap = (bool)newValue ? Microsoft.Maui.Layouts.FlexWrap.Wrap : Microsoft.Maui.Layouts.FlexWrap.NoWrap;
    }
}
