/*
 * Shows an endlessly scrolling list that fetches its items one page at a time through
 * FetchItemsEvent. The CollectionView raises its threshold command near the end of the list, and
 * ThresholdReached asks for the page after the last one applied, but only while more pages exist
 * and no load is running. LoadData runs the fetch on a worker thread and appends the items on the
 * main thread. Refresh clears the list and starts again at page 1, and the _refreshes counter
 * makes any page still in flight from before it get dropped.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls.Shapes;
using LANBERO.Mobile.Infrastructure.Common.Helpers;
using LANBERO.Shared.Models;
using Shadow = Microsoft.Maui.Controls.Shadow;

namespace NORRIRA.Forms.Mobile.Infrastructure.Controls;

public partial class PaginatedListItems : ObservableObject
{
    /// <summary>
    /// This is the same collection the constructor gives to ItemView as its ItemsSource, so it is
    /// cleared and appended to in place; assigning a new collection here would not reach the view.
    /// </summary>
    [ObservableProperty] private ObservableCollection<object> filteredItems;

    [ObservableProperty] private object selectedItem;

    [ObservableProperty] private bool isRefreshing;
    /// <summary>
    /// Holds the last page whose result was accepted, and only LoadData advances it, after a fetch
    /// completes for the current refresh.
    /// </summary>
    private int _currentPage = 1;
    private int _pageSize = 10;
    private readonly Border border;
    private bool _isLoading;
    // Counts the refreshes, so a fetch started before the latest one does not touch the list.
    private int _refreshes;

    /// <summary>
    /// The handler's result supplies both the items and HasNextPage; with no handler, the invoke
    /// inside LoadData throws, and that exception is caught and logged.
    /// </summary>
    public event Func<FetchQuery, Task<PaginatedList<object>>> FetchItemsEvent;
    public CollectionView ItemView { get; }

    public PaginatedListItems()
    {
        FilteredItems = [];

        // With 10 items per page and a threshold of 5, page 2 is requested once the list scrolls
        // to within 5 items of the end of page 1.
        ItemView = new CollectionView
        {
            SelectionMode = SelectionMode.None,
            RemainingItemsThreshold = 5,
            RemainingItemsThresholdReachedCommand = new AsyncRelayCommand(ThresholdReached),
            ItemsSource = FilteredItems,
        };

        ItemView.SelectionChanged += ItemViewOnSelectionChanged;
        ItemView.ChildAdded += ItemViewOnChildAdded;
        ItemView.RemainingItemsThresholdReached += ItemViewOnRemainingItemsThresholdReached;

        ItemView.Loaded += ItemViewOnLoaded;

        var shadow = new Shadow
        {
            Brush = new SolidColorBrush(Colors.Black.WithAlpha(0.2f)),
            Offset = new Point(0, 5),
            Radius = 5,
            Opacity = 0.8f,
        };
        border = new Border
        {
            InputTransparent = false,
            Shadow = shadow,
            StrokeShape = new RoundRectangle { CornerRadius = 20 },
        };
        // Runs once for each item view the list creates, so the theme background is read at that
        // moment, and every state but Selected keeps that colour; the caller's ItemTemplate, if
        // set, becomes the border's content.
        ItemView.ItemTemplate = new DataTemplate(() =>
        {
            var lightBackgroundColor = GetAppThemeColor(ResourceHelper.GetColor("LightSecondaryBackground"), ResourceHelper.GetColor("DarkSecondaryBackground"));
            var itemShadow = new Shadow
            {
                Brush = new SolidColorBrush(Colors.Black.WithAlpha(0.2f)),
                Offset = new Point(0, 5),
                Radius = 5,
                Opacity = 0.8f,
            };
            var itemBorder = new Border
            {
                InputTransparent = false,
                Shadow = itemShadow,
                StrokeShape = new RoundRectangle { CornerRadius = 20 },
                BackgroundColor = lightBackgroundColor
            };
            VisualStateManager.SetVisualStateGroups(itemBorder,
                new VisualStateGroupList
                {
                    new VisualStateGroup
                    {
                        Name= "CommonStates",
                        States = {  
                            GetVisualState("Pressed", VisualElement.BackgroundColorProperty, lightBackgroundColor),
                            GetVisualState("Focused", VisualElement.BackgroundColorProperty, lightBackgroundColor),
                            GetVisualState("Normal", VisualElement.BackgroundColorProperty, lightBackgroundColor),
                            GetVisualState("Selected", VisualElement.BackgroundColorProperty, Colors.Transparent)                       
                        }
                    }
                }
            );
            VisualStateManager.GoToState(this.border, "Normal");
            if (ItemTemplate != null)
            {
                itemBorder.Content = ItemTemplate.Invoke();
            }
            return itemBorder;
        });
    }

    private VisualState GetVisualState(string name, BindableProperty bindableProperty, object value)
    {
        return new VisualState
        {
            Name = name,
            Setters =
            {
                new Setter { Property = bindableProperty , Value = value }
            }
        };
    }

    private static Color GetAppThemeColor(Color light, Color dark)
    {
        return Microsoft.Maui.Controls.Application.Current.RequestedTheme == AppTheme.Light ? light : dark;
    }

    public Func<View> ItemTemplate { get; set; }


    /// <summary>
    /// Clears any selection when the view loads and, if a view is found for the first item, puts it
    /// in the Normal state.
    /// </summary>
    private void ItemViewOnLoaded(object sender, EventArgs e)
    {
        ItemView.SelectedItem = null;
        var firstItem = ItemView.ItemsSource.Cast<object>().FirstOrDefault();
        if (firstItem != null)
        {
            var visualElement = ItemView.FindItemVisualElement(firstItem);
            if (visualElement != null)
                VisualStateManager.GoToState(visualElement, "Normal");
        }
    }

    private void ItemViewOnChildAdded(object sender, Microsoft.Maui.Controls.ElementEventArgs e)
    {
        if (e.Element is not View elem) return;
        // Puts each newly added child into Selected or Normal, so a reused or new view does not
        // keep an earlier visual state.
        VisualStateManager.GoToState(elem, ItemView.SelectedItem == e.Element ? "Selected" : "Normal");
        _ = ItemView.FindItemVisualElement(elem) as Border;
    }

    private void ItemViewOnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        var item = e.CurrentSelection.FirstOrDefault();
        if (item != null) System.Console.WriteLine($"Selected: {item}");
    }

    private void ItemViewOnRemainingItemsThresholdReached(object sender, EventArgs e)
    {
        System.Console.WriteLine($"Threshold reached hasNextPage: {_hasNextPage} is loading: {_isLoading}");
    }

    /// <summary>
    /// This returns at once, and the fetch runs on a worker thread. A failed fetch is written to
    /// the console and paging can go on; a page fetched before a later Refresh is dropped.
    /// </summary>
    private void LoadData(int page)
    {
        Console.WriteLine($"Threshold reached hasNextPage: {_hasNextPage} is loading: {_isLoading}");
        // Records which refresh this fetch belongs to; the check after the await and the check
        // again on the main thread both drop the page if Refresh has run in the meantime.
        var refresh = _refreshes;
        _ = Task.Run(async () =>
        {
            _isLoading = true;
            try
            {
                var result = await FetchItemsEvent.Invoke(new FetchQuery { Page = page, PageSize = _pageSize });
                if (refresh != _refreshes) return;
                _currentPage = page;
                _hasNextPage = result.HasNextPage;
                // FilteredItems is bound to the view, so items are added on the main thread rather
                // than on the worker thread.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    if (refresh != _refreshes) return;
                    foreach (var item in result.Items)
                    {
                        FilteredItems.Add(item);
                    }
                });
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            finally
            {
                _isLoading = false;
            }
        });
    }

    /// <summary>
    /// LoadData returns before the fetch finishes, so IsRefreshing goes back to false at once,
    /// while page 1 is still loading.
    /// </summary>
    [RelayCommand]
    public async Task Refresh()
    {
        IsRefreshing = true;
        _refreshes++;
        FilteredItems.Clear();
        LoadData(1);
        IsRefreshing = false;
    }

    private bool _hasNextPage;

    public async Task ThresholdReached()
    {
        System.Console.WriteLine($"Threshold reached hasNextPage: {_hasNextPage} is loading: {_isLoading}");
        // Skips the request when the last page said no more pages follow, or when a fetch is still
        // marked as loading.
        if (!_hasNextPage || _isLoading) return;
        await Task.Delay(100);
        // Set here as well as inside LoadData, so a threshold that fires before the worker thread
        // starts still sees a load in progress.
        _isLoading = true;
        LoadData(_currentPage + 1);
    }
}
