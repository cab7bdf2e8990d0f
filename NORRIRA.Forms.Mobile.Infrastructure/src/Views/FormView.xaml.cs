/*
 * Page that shows a form bound to an injected FormsViewModel; its ITabItemPage hooks do nothing,
 * so tab switches add no work.
 */
using Microsoft.Maui.Controls;
using NORRIRA.Forms.Mobile.Infrastructure.ViewModels;
using LANBERO.Mobile.Infrastructure.Controls;

namespace NORRIRA.Forms.Mobile.Infrastructure.Views;

public partial class FormView : ContentPage, ITabItemPage
{
	public FormView(FormsViewModel viewModel)
	{
		InitializeComponent();
		// Assigned after InitializeComponent, so the XAML bindings resolve against this view
		// model.
		BindingContext = viewModel;
	}

	protected override async void OnAppearing()
	{
		base.OnAppearing();
	}

    public void TriggerOnAppearing()
    {
    }

    public void TriggerOnDisappearing()
    {
    }
}
