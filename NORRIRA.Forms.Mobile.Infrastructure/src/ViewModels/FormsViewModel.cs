/*
 * Backs the list of forms stored on the device and opens one when tapped. The constructor starts
 * LoadForms, which fetches local forms through the mediator and replaces the Forms contents on the
 * main thread; GetForms reloads the same way. Tap stores a submission record with the device
 * location before setting up and pushing the form page.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Commands;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries;
using NORRIRA.Forms.Mobile.Domain.Entities;
using NORRIRA.Forms.Mobile.Infrastructure.Common;
using NORRIRA.Forms.Mobile.Infrastructure.Views;

namespace NORRIRA.Forms.Mobile.Infrastructure.ViewModels;

public partial class FormsViewModel : ObservableObject
{
    private readonly ISender _sender;
    private readonly IServiceProvider _serviceProvider;
    
    [ObservableProperty]
    private ObservableCollection<AppForm> forms;

    public FormsViewModel(ISender sender, IServiceProvider serviceProvider)
    {
        _sender = sender;
        _serviceProvider = serviceProvider;
        Forms = new ObservableCollection<AppForm>();
        // Not awaited, so the constructor returns at once and the list fills later; Forms is set
        // just before, so it is never null meanwhile.
        LoadForms();
    }

    [RelayCommand]
    private async Task Tap(AppForm form)
    {
        var page = _serviceProvider.GetService<FormPageView>();
        // The location may be null; Latitude and Longitude then stay null on the record.
        var location = await LocationService.GetCurrentLocationAsync();
        
        await _sender.Send(new CreateFormData()
        {
            RequestId = form.Id.ToString(),
            Latitude = location?.Latitude,
            Longitude = location?.Longitude
        });
        page.SetFormId(form.Id.ToString(), form.FormName, new Dictionary<string, object>());
        await Microsoft.Maui.Controls.Application.Current?.MainPage?.NavigationProxy.PushAsync(page, false);
    }
    
    [RelayCommand]
    private async Task GetForms() => await LoadForms();
    
    private async Task LoadForms()
    {
        var formItems = await _sender.Send(new GetLocalForms());
        
        MainThread.BeginInvokeOnMainThread(() =>
        {
            MapToObservableCollection(formItems);
        });
    }

    private void MapToObservableCollection(IEnumerable<AppForm> formItems)
    {
        // Clearing first makes each reload replace the list rather than append to it.
        Forms.Clear();
        foreach (var appForm in formItems)
        {
            Forms.Add(appForm);
        }
    }

    /// <summary>
    /// Appends without clearing and on the caller's thread, unlike LoadForms; the returned task is
    /// already complete.
    /// </summary>
    public Task AddItems(IEnumerable<AppForm> formItems)
    {
        foreach (var appForm in formItems)
        {
            Forms.Add(appForm);
        }
        return Task.CompletedTask;
    }
}
