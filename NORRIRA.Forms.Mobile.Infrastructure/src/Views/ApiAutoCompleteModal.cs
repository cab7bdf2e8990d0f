/*
 * A modal search page, generic over the suggestion type, that asks its owner for suggestions as
 * the user types and hands back the one tapped. Each text change or appearance goes through
 * FetchSuggestionsAsync, which awaits the SuggestionsRequested handler and fills an observable
 * collection bound to the list, and a shared counter lets only the newest search fill it. Tapping
 * an item sets SelectedSuggestion, awaits SuggestionSelected, then pops the modal. Placeholder,
 * footer text and item template are bindable properties whose change callbacks push each new value
 * into the matching child control.
 */
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Platform;
using System.Threading.Tasks;
using System;
using System.Linq;

namespace NORRIRA.Forms.Mobile.Infrastructure.Views;

public class ApiAutoCompleteModal<T> : ContentPage, IDisposable
{
    private static readonly BindableProperty PlaceholderProperty =
        BindableProperty.Create(
            nameof(Placeholder),
            typeof(string),
            typeof(ApiAutoCompleteModal<T>),
            "Search...",
            BindingMode.OneWay,
            propertyChanged: (bindable, _, newValue) =>
            {
                var modal = bindable as ApiAutoCompleteModal<T>;
                if (modal is not null)
                {
                    modal.Placeholder = (string)newValue;
                    modal._searchEntry.Placeholder = modal.Placeholder;
                }
            });

    private static readonly BindableProperty FooterTextProperty =
        BindableProperty.Create(
            nameof(FooterText),
            typeof(string),
            typeof(ApiAutoCompleteModal<T>),
            "Powered by Google",
            BindingMode.OneWay,
            propertyChanged: (bindable, _, newValue) =>
            {
                var modal = bindable as ApiAutoCompleteModal<T>;
                if (modal is not null)
                {
                    modal.FooterText = (string)newValue;
                    modal._footerLabel.Text = modal.FooterText;
                }
            });

    /// <summary>
    /// Defaults to null, so the list has no item template until a caller sets DataTemplate and this
    /// callback assigns it to the CollectionView.
    /// </summary>
    private static readonly BindableProperty DataTemplateProperty =
        BindableProperty.Create(
            nameof(DataTemplate),
            typeof(DataTemplate),
            typeof(ApiAutoCompleteModal<T>),
            null,
            BindingMode.OneWay,
            propertyChanged: (bindable, _, newValue) =>
            {
                var modal = bindable as ApiAutoCompleteModal<T>;
                if (modal is not null)
                {
                    modal.DataTemplate = (DataTemplate)newValue;
                    modal._suggestionsList.ItemTemplate = modal.DataTemplate;
                }
            });

    /// <summary>
    /// Two-way, so a binding on this property receives the item the user tapped.
    /// </summary>
    public static readonly BindableProperty SelectedSuggestionProperty =
        BindableProperty.Create(
            nameof(SelectedSuggestion), typeof(T), typeof(ApiAutoCompleteModal<T>),
            null, BindingMode.TwoWay);

    /// <summary>
    /// Awaited with the query; if several handlers are attached, only the array returned by the
    /// last one is used, as with any multicast delegate.
    /// </summary>
    public event Func<string, Task<T[]>> SuggestionsRequested;
    /// <summary>
    /// Awaited before the page closes, so the handler runs while the modal is still on the
    /// navigation stack.
    /// </summary>
    public event Func<T, Task> SuggestionSelected;

    public string Placeholder
    {
        get => (string)GetValue(PlaceholderProperty);
        set => SetValue(PlaceholderProperty, value);
    }

    public string FooterText
    {
        get => (string)GetValue(FooterTextProperty);
        set => SetValue(FooterTextProperty, value);
    }

    public DataTemplate DataTemplate
    {
        get => (DataTemplate)GetValue(DataTemplateProperty);
        set => SetValue(DataTemplateProperty, value);
    }

    public T SelectedSuggestion
    {
        get => (T)GetValue(SelectedSuggestionProperty);
        set => SetValue(SelectedSuggestionProperty, value);
    }

    /// <summary>
    /// Bound as the list's ItemsSource, so clearing or adding here updates the visible suggestions
    /// directly.
    /// </summary>
    private readonly ObservableCollection<T> _suggestions = [];
    // Counts the searches started and the clearings, so only the latest one's answer fills the list.
    private int _fetches;
   
    /// <summary>
    /// Builds the layout once; Placeholder, FooterText and DataTemplate are read here at their
    /// defaults, and later changes reach the child controls only through the property callbacks.
    /// </summary>
    public ApiAutoCompleteModal()
    {
        _searchEntry = new()
        {
            TextColor = Colors.White,
            Placeholder = Placeholder,
            HorizontalOptions = LayoutOptions.Fill
        };

        _searchEntry.TextChanged += OnSearchTextChanged;

        _suggestionsList = new()
        {
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                ItemSpacing = 10
            },
            ItemsSource = _suggestions,
            VerticalOptions = LayoutOptions.Fill,
            BackgroundColor = Colors.White,
            ItemTemplate = DataTemplate,
            SelectionMode = SelectionMode.Single
        };

        _suggestionsList.SelectionChanged += OnSuggestionSelected;
        
        Button closeButton = new()
        {
            Text = "Exit"
        };

        closeButton.Clicked += (_, _) => CloseModal();


        _footerLabel = new()
        {
            Text = FooterText,
            FontSize = 12,
            TextColor = Colors.Gray,
            VerticalTextAlignment = TextAlignment.Center
        };

        StackLayout footerStack = new()
        {
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.End,
            Padding = 10,
            BackgroundColor = Colors.White,
            Children =
            {
                new Image
                {
                    Source = "location_on.png",
                    HeightRequest = 20,
                    WidthRequest = 20,
                    Margin = new Thickness(0, 0, 5, 0)
                },
                _footerLabel
            }
        };

        // The first three rows and the footer row size to their content and the list takes the
        // remaining height, so it scrolls instead of pushing the header or footer off screen.
        Grid content = new()
        {
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star },
                new RowDefinition { Height = GridLength.Auto }
            }
        };

        content.Add(closeButton, 0, 0);
        content.Add(_searchEntry, 0, 1);
        content.Add(new BoxView()
        {
            HeightRequest = 1,
            BackgroundColor = Colors.Gray
        }, 0, 2);
        content.Add(_suggestionsList, 0, 3);        
        content.Add(footerStack, 0, 4);

        Content = content;
    }

    private readonly SearchBar _searchEntry;
    private readonly Label _footerLabel;
    private readonly CollectionView _suggestionsList;

    /// <summary>
    /// Exposes the search bar itself, so a caller can preset its text, which OnAppearing then
    /// searches for.
    /// </summary>
    public SearchBar GetSearchEntry() => _searchEntry;

    /// <summary>
    /// On each appearance a non-blank text is searched again; otherwise the list is emptied and the
    /// handler is asked with a null query, so its answer can fill the list before anything is
    /// typed.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();

        if (!string.IsNullOrWhiteSpace(_searchEntry.Text))
        {
            await this.FetchSuggestionsAsync(_searchEntry.Text);
        }
        else
        {
            this._suggestions.Clear();
            await this.FetchSuggestionsAsync(null);
        }
    }

    private async void OnSearchTextChanged(object sender, TextChangedEventArgs e)
    {
        if (!string.IsNullOrWhiteSpace(e.NewTextValue))
        {
            await this.FetchSuggestionsAsync(e.NewTextValue);
        }
        else
        {
            // Bumping the counter without fetching makes any search still in flight stale, so its
            // late answer cannot refill the list after the text was cleared.
            this._fetches++;
            this._suggestions.Clear();
        }
    }

    private async Task FetchSuggestionsAsync(string query)
    {
        try
        {
            // With no handler attached, nothing is counted and the list keeps its contents.
            if (this.SuggestionsRequested is null) { return; }

            // Responses can finish out of order while typing, so an answer is dropped once a later
            // search or clearing has started; a null result throws inside the try and leaves the
            // list unchanged.
            var fetch = ++this._fetches;
            var results = await this.SuggestionsRequested(query);
            // Example: typing "a" starts fetch 1 and "ab" starts fetch 2; if fetch 1 answers last,
            // its 1 differs from the counter's 2 and its results are discarded.
            if (fetch != this._fetches) { return; }
            this._suggestions.Clear();
            foreach (var suggestion in results)
            {
                this._suggestions.Add(suggestion);
            }
        }
        catch (Exception ex)
        {
            // Failures are only written to the console and are not rethrown to the text-changed or
            // appearing caller.
            Console.WriteLine($"Error fetching suggestions: {ex.Message}");
        }
    }

    /// <summary>
    /// A cleared selection yields no item and fails the type test, so nothing happens; otherwise
    /// the chosen item is stored, the handler awaited and the modal closed. If the handler throws,
    /// the exception is logged and the page stays open.
    /// </summary>
    private async void OnSuggestionSelected(object sender, SelectionChangedEventArgs e)
    {
        try
        {
            if (e.CurrentSelection.FirstOrDefault() is T selectedSuggestion)
            {
                this.SelectedSuggestion = selectedSuggestion;

                if (this.SuggestionSelected is not null)
                {
                    await this.SuggestionSelected(selectedSuggestion);
                }

                this.CloseModal();
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error selecting suggestion: {ex.Message}");
        }
    }

    /// <summary>
    /// Pops the topmost modal page from this page's navigation stack, then forces a full garbage
    /// collection.
    /// </summary>
    private async void CloseModal()
    {
        await Navigation.PopModalAsync();
        System.GC.Collect();
    }

    public void Dispose()
    {
    }
}
