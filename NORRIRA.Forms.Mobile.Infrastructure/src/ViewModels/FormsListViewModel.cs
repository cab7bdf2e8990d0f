using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using AutoMapper;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;
using NORRIRA.Forms.Mobile.Application.UseCases.api.FormsUsecase.Queries;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Commands;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries;
using NORRIRA.Forms.Mobile.Domain.Entities;
using NORRIRA.Forms.Mobile.Infrastructure.Views;
using LANBERO.Shared.Models;

namespace NORRIRA.Forms.Mobile.Infrastructure.ViewModels;

public partial class FormsListViewModel : ObservableObject
{
    private readonly ISender _mediator;
    private readonly IMapper _mapper;
    private readonly IServiceProvider _serviceProvider;

    /// <summary>
    /// Next page to request, starting at 1; it advances only after a page that returned items.
    /// </summary>
    private int _currentPage = 1;

    [ObservableProperty]
    private ObservableCollection<FormDetailsResponseDto> forms = new();

    [ObservableProperty]
    private bool isLoading;

    [ObservableProperty]
    private bool hasMoreItems = true;

    public FormsListViewModel(ISender mediator, IMapper mapper, IServiceProvider serviceProvider)
    {
        _mediator = mediator;
        _mapper = mapper;
        _serviceProvider = serviceProvider;
    }
    
    [RelayCommand]
    private async Task GetAllForms()
    {
        // Guards against overlapping loads, for example repeated scroll triggers, and stops once
        // the server reports no further pages.
        if (IsLoading || !HasMoreItems)
            return;

        IsLoading = true;

        try
        {
            // Pages hold 8 forms, so the third successful call requests items 17 to 24.
            var result = await _mediator.Send(new GetForms(_currentPage, 8));
            if (result.Items.Count > 0)
            {
                foreach (var form in result.Items)
                {
                    Forms.Add(form);
                }
                _currentPage++;
                HasMoreItems = result.HasNextPage;
            }
            else
            {
                // An empty page ends paging even if the server still reported a next page.
                HasMoreItems = false;
            }
        }
        catch (Exception)
        {
            // A failed fetch (the phone offline, the server down) is told to the user instead of
            // ending the app; the page is asked for again on the next load.
            await (Microsoft.Maui.Controls.Application.Current?.MainPage?.DisplayAlert("Forms load error", "The forms could not be loaded.", "Close") ?? Task.CompletedTask);
        }
        finally
        {
            IsLoading = false;
        }
    }
    
    [RelayCommand]
    private async Task OnFormSelected(FormDetailsResponseDto selectedForm)
    {
        var form = await _mediator.Send(new GetFormById()
        {
            FormId = selectedForm.Id
        });

        var mappedForm = _mapper.Map<NORRIRA.Forms.Domain.Entities.Form>(form);

        // The alert is shown and navigation skipped when the fetched form cannot be mapped to a
        // form entity.
        if(mappedForm is null)
        {
            await Microsoft.Maui.Controls.Application.Current?.MainPage?.DisplayAlert("Page Load error", "There seems to be an issue loading this page.", "Close");
            return;
        }
        
        // The form is kept on the device (once per form), so the fill-in is keyed and submitted as
        // one opened from the device's list.
        var appForm = await _mediator.Send(new GetAppFormByFormId { FormId = selectedForm.Id });
        if (appForm is null)
        {
            appForm = _mapper.Map<AppForm>(form);
            await _mediator.Send(new StoreForms { Forms = [appForm] });
        }

        var page = _serviceProvider.GetService<FormPageView>();
        // The submission record is created before the page is set up and pushed, keyed by the
        // stored form's id as a string.
        await _mediator.Send(new CreateFormData()
        {
            RequestId = appForm.Id.ToString()
        }); 
        page.SetAppForm(mappedForm, appForm.Id.ToString(), selectedForm.Name, new Dictionary<string, object>());
        await Microsoft.Maui.Controls.Application.Current?.MainPage?.NavigationProxy.PushAsync(page, false);
    }
}
