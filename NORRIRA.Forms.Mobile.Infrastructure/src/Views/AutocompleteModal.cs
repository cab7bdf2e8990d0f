/*
 * A modal search page that, as the user types, asks its owner for Prediction results, lists each
 * one's Description and, on a tap, stores the chosen text in SelectedSuggestion and pops itself.
 * Text changes go through FetchSuggestionsAsync, which shares a counter with the clearing branch
 * so only the newest search fills the observable collection bound to the list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Platform;
using System.Threading.Tasks;
using System;
using System.Linq;
using NORRIRA.Forms.Mobile.Application.Common.Contexts.GoogleApi;
using System.Collections;

namespace NORRIRA.Forms.Mobile.Infrastructure.Views;

public class AutocompleteModal : ContentPage
{
    public static readonly BindableProperty SuggestionsProperty =
        BindableProperty.Create(
            nameof(Suggestions), typeof(IEnumerable<string>), typeof(AutocompleteModal),
            null, BindingMode.OneWay);

    /// <summary>
    /// Two-way, so a binding on it receives the tapped description; no event is raised on
    /// selection, so callers learn of a choice through this property.
    /// </summary>
    public static readonly BindableProperty SelectedSuggestionProperty =
        BindableProperty.Create(
            nameof(SelectedSuggestion), typeof(string), typeof(AutocompleteModal),
            null, BindingMode.TwoWay);

    /// <summary>
    /// Changes after construction update the search bar through this callback; the constructor
    /// copies the default once.
    /// </summary>
    public static readonly BindableProperty PlaceholderProperty =
        BindableProperty.Create(
            nameof(Placeholder), typeof(string), typeof(AutocompleteModal),
            "Search...", BindingMode.OneWay,
            propertyChanged: (bindable, _, newValue) => ((AutocompleteModal)bindable)._searchBar.Placeholder = (string)newValue);

    /// <summary>
    /// Awaited with the query text; with several handlers attached, only the last one's predictions
    /// are used.
    /// </summary>
    public event Func<string, Task<Prediction[]>> SuggestionsRequested;

    public IEnumerable<string> Suggestions
    {
        get => (IEnumerable<string>)GetValue(SuggestionsProperty);
        set => SetValue(SuggestionsProperty, value);
    }

    public string SelectedSuggestion
    {
        get => (string)GetValue(SelectedSuggestionProperty);
        set => SetValue(SelectedSuggestionProperty, value);
    }

    public string Placeholder
    {
        get => (string)GetValue(PlaceholderProperty);
        set => SetValue(PlaceholderProperty, value);
    }

    private SearchBar _searchBar;
    private CollectionView _suggestionsList;
    private ObservableCollection<string> _suggestions;
    // Counts the searches started and the clearings, so only the latest one's answer fills the list.
    private int _fetches;

    public AutocompleteModal()
    {
        Title = "Search";

        // Created before the list so it can serve as the list's ItemsSource; items added here
        // appear without resetting the list.
        _suggestions = [];

        _searchBar = new SearchBar
        {
            BackgroundColor = Colors.White,
            Placeholder = this.Placeholder,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        _searchBar.TextChanged += OnSearchTextChanged;

        _suggestionsList = new CollectionView
        {
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                ItemSpacing = 10
            },
            ItemsSource = _suggestions,
            ItemTemplate = new DataTemplate(() =>
            {
                // Each item is a one-line label bound to the item itself, the description string,
                // cut off at the end when too long.
                var label = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                label.SetBinding(Label.TextProperty, ".");
                return label;
            }),
            SelectionMode = SelectionMode.Single
        };

        _suggestionsList.SelectionChanged += OnSuggestionSelected;

        var closeButton = new Button
        {
            Text = "Exit"
        };
        closeButton.Clicked += (sender, args) => CloseModal();

        StackLayout modalContent = new()
        {
            Padding = 20,
            Spacing = 3,
            Children =
            {
                closeButton,
                _searchBar,
                new BoxView
                {
                    HeightRequest = 1,
                    BackgroundColor = Colors.Gray
                },
                _suggestionsList,
            }
        };

        Content = modalContent;
        _searchBar.Focus();
    }

    private async void OnSearchTextChanged(object sender, TextChangedEventArgs e)
    {
        // Blank text bumps the counter without fetching, so an answer still in flight is treated
        // as stale and cannot refill the emptied list.
        if (string.IsNullOrWhiteSpace(e.NewTextValue))
        {
            _fetches++;
            _suggestions.Clear();
            return;
        }

        await this.FetchSuggestionsAsync(e.NewTextValue);
    }

    private async Task FetchSuggestionsAsync(string query)
    {
        try
        {
            // The counter is bumped before the handler is called, so even a failing call makes
            // older pending answers stale.
            var fetch = ++_fetches;
            // With no handler attached, the null-conditional call yields a null task, and awaiting
            // it throws into the catch, leaving the list as it was.
            var results = await this.SuggestionsRequested?.Invoke(query);
            // An answer that a later search or clearing has overtaken is dropped.
            if (fetch != _fetches) return;
            // A null array from the handler still empties the list, since clearing happens before
            // the null check.
            _suggestions.Clear();
            if (results is not null)
            {
                foreach (var suggestion in results)
                {
                    _suggestions.Add(suggestion.Description);
                }
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error fetching suggestions: {ex.Message}");
        }
    }

    /// <summary>
    /// Only a string selection counts; when the selection is cleared the type test fails and the
    /// page stays open.
    /// </summary>
    private void OnSuggestionSelected(object sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection.FirstOrDefault() is string selectedSuggestion)
        {
            this.SelectedSuggestion = selectedSuggestion;
            CloseModal();
        }
    }

    private async void CloseModal()
    {
        await Navigation.PopModalAsync();
    }
}
