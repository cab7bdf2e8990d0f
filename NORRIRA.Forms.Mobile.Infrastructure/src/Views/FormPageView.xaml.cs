/*
 * Builds a paged form screen in code and binds it to the view model: a scrolling list of form
 * items, a header with page title, description and page-indicator bars, a top bar with the form
 * title and a close button, and a Next/Submit button. When the user scrolls, the description label
 * collapses and expands. The header is refreshed whenever the item collection is reset. The first
 * page loads once, on first appearing. The page's bottom padding follows the keyboard height while
 * the page is shown.
 */
using System.Collections.Specialized;
using CommunityToolkit.Mvvm.Input;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Mobile.Infrastructure.Common.Converters;
using NORRIRA.Forms.Mobile.Infrastructure.Common.DataTemplates;
using NORRIRA.Forms.Mobile.Infrastructure.ViewModels;
using LANBERO.Mobile.Infrastructure.Common.Converters;
using LANBERO.Mobile.Infrastructure.Common.Helpers;
using LANBERO.Mobile.Infrastructure.Controls;

namespace NORRIRA.Forms.Mobile.Infrastructure.Views;

public partial class FormPageView : ContentPage
{
    readonly PageViewModel viewModel;
    /// <summary>
    /// The labels, indicator layout and scroll view marked null! are created by the Initialize
    /// methods called from the constructor, so they are set before any handler or public method can
    /// run.
    /// </summary>
    readonly StackLayout itemsContent;
    Label formTitle = null!;
    Label headerTitle = null!;
    Label headerDescription = null!;
    StackLayout indicatorLayout = null!;

    readonly IndicatorConverter indicatorConverter;
    ScrollView scrollView = null!;
    /// <summary>
    /// _isCollapsed records whether the description is collapsed, and previousHeight holds its
    /// height measured just before collapsing, which is the target height when it expands again.
    /// </summary>
    bool _isCollapsed;
    double previousHeight;
    bool _isInitialized = false;
    /// <summary>
    /// Lets the scroll handler ignore events while its own collapse or expand animation is running.
    /// </summary>
    bool _isAnimating = false;

    public FormPageView(PageViewModel viewModel)
    {
        InitializeComponent();
        this.viewModel = viewModel;
        BindingContext = this.viewModel;
        NavigationPage.SetHasNavigationBar(this, false);

        indicatorConverter = new IndicatorConverter();
        itemsContent = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            Orientation = StackOrientation.Vertical,
            Margin = new Thickness(10),
            Spacing = 15,
        };
        // The scroll view wraps itemsContent and is placed in row 2 of ContentGrid.
        scrollView = new ScrollView
        {
            Content = itemsContent,
            BackgroundColor = Colors.WhiteSmoke,
            VerticalOptions = LayoutOptions.Fill,
        };

        var panGestureRecognizer = new PanGestureRecognizer();
        panGestureRecognizer.PanUpdated += PanGestureRecognizerOnPanUpdated;
        scrollView.Scrolled += ScrollViewOnScrolled;
        ContentGrid.Add(scrollView, 0, 2);
        // The handler writes to header labels that InitializeHeader creates further down in this
        // constructor.
        viewModel.PageItems.CollectionChanged += PageItemsOnCollectionChanged;
        BindableLayout.SetItemTemplateSelector(itemsContent, TemplateSelectorFactory.PageItemDataTemplateSelector);

        // Set after the template selector so that each PageItems entry gets its template;
        // BindableLayout then adds and removes children as the collection changes.
        BindableLayout.SetItemsSource(itemsContent, viewModel.PageItems);

        // These calls must come before any handler or SetFormId/SetAppForm call, since those use
        // the labels created here.
        InitializeNavigation();
        InitializeHeader();
        InitializeIndicator();

        // HasNextPage true gives the primary button style and false gives the accent style.
        NextButton.SetBinding(StyleProperty,
            new Binding
            (
                "HasNextPage",
                BindingMode.OneWay,
                converter: new SelectedToStyleConverter
                {
                    SelectedStyle = ResourceHelper.GetStyle(StyleKeys.PrimaryButtonStyle),
                    UnSelectedStyle = ResourceHelper.GetStyle(StyleKeys.AccentButtonStyle),
                }
            )
        );

        // The button reads Next while another page follows and Submit on the last page.
        NextButton.SetBinding(Button.TextProperty,
            new Binding
            (
                "HasNextPage",
                BindingMode.OneWay,
                converter: new SelectedToTextConverter
                {
                    SelectedText = "Next",
                    UnSelectedText = "Submit",
                }
            )
        );
    }

    async void ScrollViewOnScrolled(object sender, ScrolledEventArgs e)
    {
        // Scroll events that arrive mid-animation are dropped, so a return to the top during a
        // collapse is only handled on the next scroll event.
        if (_isAnimating)
            return; // Prevent conflicting animations

        // _isCollapsed is set before the await so that later scroll events do not start the
        // collapse again, and the height is captured before it is animated to 0.
        if (!_isCollapsed && e.ScrollY > 0)
        {
            // Prevent repeated animations
            _isCollapsed = true;
            previousHeight = headerDescription.Height;
            _isAnimating = true;
            await CollapseHeader(); // Smooth collapse animation
            _isAnimating = false;
        }
        else if (_isCollapsed && e.ScrollY <= 0)
        {
            // In the expand branch, _isCollapsed is cleared only after the animation finishes.
            _isAnimating = true;
            await ExpandHeader(); // Smooth expand animation
            _isCollapsed = false;
            _isAnimating = false;
        }
    }

    private void InitializeHeader()
    {
        // If a resource lookup misses, the style becomes null and the text color falls back to
        // Black.
        headerTitle = new Label
        {
            Style = Microsoft.Maui.Controls.Application.Current?.Resources[StyleKeys.H4Style] as Style,
            TextColor = Microsoft.Maui.Controls.Application.Current?.Resources[StyleKeys.PrimaryColor] as Color ?? Colors.Black,
        };
        headerDescription = new Label
        {
            Style = Microsoft.Maui.Controls.Application.Current?.Resources[StyleKeys.BodyStyle] as Style,
        };
        // HeaderInfo rows: title in 0, description in 1, indicator bars in 2.
        HeaderInfo.Add(headerTitle, 0, 0);
        HeaderInfo.Add(headerDescription, 0, 1);
    }

    private void InitializeNavigation()
    {
        // Long form titles wrap to at most two lines and are then truncated at the end.
        formTitle = new Label
        {

            HorizontalTextAlignment = TextAlignment.Start,
            VerticalTextAlignment = TextAlignment.Center,
            MaxLines = 2,
            LineBreakMode = LineBreakMode.TailTruncation,
            VerticalOptions = LayoutOptions.Start,
            Style = Microsoft.Maui.Controls.Application.Current?.Resources[StyleKeys.H4Style] as Style,
        };

        var closeButton = new LANBEROIcon
        {
            ImageSource = "close.png",
            TintColor = Colors.Black,
            HeightRequest = 40,
            WidthRequest = 40,
            Color = Colors.Transparent,
            Command = new Command(ExecuteClose),
            VerticalOptions = LayoutOptions.Start,
        };

        var backButton = new LANBEROIcon()
        {
            ImageSource = "go_back.png",
            TintColor = Colors.Black,
            HeightRequest = 40,
            WidthRequest = 40,
            Command = new Command(ExecuteBack),
        };


        // Column 0 holds the title and column 1 the close button.
        NavigationGrid.Add(formTitle, 0, 0);
        NavigationGrid.Add(closeButton, 1, 0);
    }

    private void InitializeIndicator()
    {
        indicatorLayout = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 3,
            HorizontalOptions = LayoutOptions.Fill,
        };
        HeaderInfo.Add(indicatorLayout, 0, 2);
    }

    /// <summary>
    /// Dragging up (negative TotalY) on a scrolled view collapses the header, and dragging down at
    /// the top expands it. Senders that are not a ScrollView are ignored.
    /// </summary>
    private async void PanGestureRecognizerOnPanUpdated(object? sender, PanUpdatedEventArgs e)
    {
        if (e.StatusType == GestureStatus.Running)
        {

            var scrollView = sender as ScrollView;

            if (scrollView != null)
            {

                if (e.TotalY < 0 && !_isCollapsed && scrollView.ScrollY > 0)
                {

                    previousHeight = headerDescription.Height;

                    await CollapseHeader(); // Collapse header when scrolling down

                    _isCollapsed = true;
                }
                else if (e.TotalY > 0 && _isCollapsed && scrollView.ScrollY <= 0)
                {

                    // Expand header when scrolling back to top (pull-down approach)
                    await ExpandHeader();
                    _isCollapsed = false;
                }
            }
        }
    }

    // Collapse animation for header
    private async Task CollapseHeader()
    {
        // The fade and the height animation both last 250 ms and run together. HeightRequest stays
        // at 0 afterwards, so the label takes no space until it is expanded.
        await Task.WhenAll
        (
            headerDescription.FadeTo(0, 250, Easing.CubicOut),
            AnimateLabelHeight(headerDescription, headerDescription.Height, 0)
        ); // Animate height collapse
    }


    // Expand animation for header
    private async Task ExpandHeader()
    {
        headerDescription.IsVisible = true; // Keep the label visible before animation
        // The height runs from the current Height, 0 after a collapse, to previousHeight.
        await Task.WhenAll
        (
            headerDescription.FadeTo(1, 250, Easing.CubicOut),
            AnimateLabelHeight(headerDescription, headerDescription.Height, previousHeight)
        );
        // HeightRequest -1 means unset in MAUI, so the label measures its own text again instead
        // of keeping a fixed height.
        headerDescription.HeightRequest = -1; // Reset HeightRequest
    }

    // Animate label height smoothly
    private Task AnimateLabelHeight(Label label, double startHeight, double endHeight, uint duration = 250)
    {
        // The callback writes HeightRequest on every animation frame. The final frame leaves it at
        // endHeight, and the task ends only then.
        var finished = new TaskCompletionSource();
        // The callback writes HeightRequest on every frame. For example, a linear run from 40 to 0
        // over 250 ms gives about 20 at 125 ms. TrySetResult tolerates the finished callback
        // firing more than once.
        label.Animate("LabelHeightAnimation",
            height => label.HeightRequest = height,
            startHeight,
            endHeight,
            length: duration,
            easing: Easing.Linear,
            finished: (_, _) => finished.TrySetResult()
        );

        return finished.Task;
    }

    /// <summary>
    /// Bound to the close button's Command; runs the view model's exit command.
    /// </summary>
    async void ExecuteClose()
    {
        await viewModel.ExitFormCommand.ExecuteAsync(null);
    }

    /// <summary>
    /// Runs the view model's previous-page command.
    /// </summary>
    async void ExecuteBack()
    {
        await viewModel.GoToPreviousPageCommand.ExecuteAsync(null);
    }

    /// <summary>
    /// Only Reset actions are handled; adds and removes leave the header unchanged.
    /// </summary>
    async void PageItemsOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.Action is NotifyCollectionChangedAction.Reset)
        {
            headerDescription.Text = viewModel.CurrentPageDescription;
            headerTitle.Text = viewModel.CurrentPageName;

            // Ensure full expansion of the header before scrolling
            if (_isCollapsed)
            {
                // -1 makes ExpandHeader end at auto height instead of the old description's
                // height, which may not fit the new text.
                previousHeight = -1; // Force expanded height
                // Jumps to the top without animation and is not awaited, so the expand starts at
                // once.
                _ = scrollView.ScrollToAsync(0, 0, false); // Scroll to top before expanding
                await ExpandHeader(); // Ensure it's fully expanded
                _isCollapsed = false;
            }
            // Also runs when the header was not collapsed, so it is resized to fit the new
            // description.
            headerDescription.HeightRequest = -1; // Reset HeightRequest to auto
        }
    }

    /// <summary>
    /// The parameter shadows the field, hence this.formTitle. The label exists from construction
    /// onward, so this can be called before the page appears.
    /// </summary>
    public void SetFormId(string formId, string formTitle, Dictionary<string, object>? defaultData = null)
    {
        viewModel.SetFormId(formId, formTitle, defaultData);
        this.formTitle.Text = formTitle;
    }

    /// <summary>
    /// Same as SetFormId, but passes an already-built Form to the view model.
    /// </summary>
    public void SetAppForm(Form appForm, string formId, string formTitle, Dictionary<string, object>? defaultData = null)
    {
        viewModel.SetForm(appForm, formId, formTitle, defaultData);
        this.formTitle.Text = formTitle;
    }

    protected override async void OnAppearing()

    {

        base.OnAppearing();
        // Subscribes on every appearance; OnDisappearing removes the handler, so it is attached
        // only while the page is shown.
        SubscribeToKeyboardEvents();

        // The flag is set only after loading completes, so later appearances skip the load.
        if (!_isInitialized)
        {
            await InitializePageAsync();
            _isInitialized = true;
        }
    }

    private async Task InitializePageAsync()
    {
        // LoadPage runs first because TotalPages is read afterwards.
        await viewModel.LoadPage();
        indicatorLayout.Children.Clear();
        // Adds one bar per page; FillAndExpand gives each bar an equal share of the width.
        for (var i = 0; i < viewModel.TotalPages; i++)
        {
            var pageBar = new BoxView()
            {
                HeightRequest = 6,
                WidthRequest = -1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 15,
            };
            // Each bar binds CurrentPage, inherited from the page's BindingContext, with its
            // 1-based number as the parameter, so three pages give the parameters 1, 2 and 3 to
            // indicatorConverter.
            pageBar.SetBinding(BackgroundColorProperty, new Binding
            (
                "CurrentPage",
                BindingMode.OneWay,
                converter: indicatorConverter,
                converterParameter: i + 1
            ));
            indicatorLayout.Add(pageBar);
        }
    }

    protected override void OnDisappearing()

    {

        base.OnDisappearing();
        UnsubscribeFromKeyboardEvents();
    }

    private void SubscribeToKeyboardEvents()

    {
        // KeyboardHelper.KeyboardHeightChanged is accessed through the type, and a static event
        // keeps a reference to its subscribers until they are removed.
        KeyboardHelper.KeyboardHeightChanged += OnKeyboardHeightChanged;
    }

    private void UnsubscribeFromKeyboardEvents()

    {

        // Pairs with SubscribeToKeyboardEvents, so the handler is not attached twice across
        // repeated appearances.
        KeyboardHelper.KeyboardHeightChanged -= OnKeyboardHeightChanged;

    }

    // Event handler for keyboard height changes

    private void OnKeyboardHeightChanged(object sender, double keyboardHeight)
    {
        // Adjust padding based on the keyboard height
        double bottomPadding = keyboardHeight > 0 ? keyboardHeight : 0;

        // Set page padding to push content above the keyboard
        Padding = new Thickness(0, 0, 0, bottomPadding);
    }
}
