/*
 * Shows the view model's Forms collection as a list built in code, with each row bound to a form's
 * Name and Description. Tapping a row passes it to the selection command when it is a
 * FormDetailsResponseDto, then clears the selection. The load command runs when the page appears,
 * and again whenever the row fifth from the end of the collection scrolls into view.
 */
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;
using NORRIRA.Forms.Mobile.Infrastructure.ViewModels;
using LANBERO.Mobile.Infrastructure.Controls;

namespace NORRIRA.Forms.Mobile.Infrastructure.Views;

public partial class FormsListView : ContentPage, ITabItemPage
{
    private readonly FormsListViewModel _viewModel;

    public FormsListView(FormsListViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        _viewModel = viewModel;

        var listView = new ListView
        {
            HasUnevenRows = true,
            ItemTemplate = new DataTemplate(() =>
            {
                var nameLabel = new Label
                {
                    FontSize = 20,
                    FontAttributes = FontAttributes.Bold,
                    MinimumHeightRequest = 40
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");

                var descriptionLabel = new Label
                {
                    FontSize = 14,
                    TextColor = Colors.Gray,
                    MinimumHeightRequest = 40
                };
                descriptionLabel.SetBinding(Label.TextProperty, "Description");

                var stackLayout = new StackLayout
                {
                    Spacing = 3,
                    Children = { nameLabel, descriptionLabel }
                };

                return new ViewCell { View = stackLayout };
            })
        };

        listView.ItemSelected += async (sender, e) =>
        {
            if (e.SelectedItem != null)
            {
                if (e.SelectedItem is FormDetailsResponseDto selected)
                {
                    await viewModel.FormSelectedCommand.ExecuteAsync(selected);   
                }
                
                // Clearing the selection lets the same row be tapped again. This assignment raises
                // ItemSelected once more with a null item, which the null check above ignores.
                listView.SelectedItem = null;
            }
        };
        
        listView.SetBinding(ListView.ItemsSourceProperty, "Forms");
        listView.ItemAppearing += (sender, e) =>
        {
            var forms = _viewModel.Forms;
            // An empty collection has no item to compare against, and forms[0] would throw.
            if (forms.Count == 0) return;
            // With 20 forms the trigger is the item at index 15. With 3 forms, Math.Max clamps the
            // index to 0, so the first item is the trigger.
            if (e.Item == forms[Math.Max(0, forms.Count - 5)])
            {
                viewModel.GetAllFormsCommand.Execute(null);
            }
        };
        Content = new StackLayout { Children = { listView } };
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Loading starts on the UI thread, as the bound list is filled where the command resumes;
        // the command does not hold up the page appearing.
        _ = MainThread.InvokeOnMainThreadAsync(async () =>
        {
            await GetAllForms();  
        });
    }

    private Task GetAllForms()
    {
        if (BindingContext is not FormsListViewModel viewModel) return Task.CompletedTask;
        
        // A null collection skips the load command entirely.
        if (viewModel.Forms == null)
            return Task.CompletedTask;

        viewModel.GetAllFormsCommand.Execute(null);

        return Task.CompletedTask;
    }
    
    public void TriggerOnAppearing() { }
    public void TriggerOnDisappearing() { }
}
