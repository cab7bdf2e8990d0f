/*
 * Runs a multi-page form screen. It loads the form definition and saved answers through MediatR,
 * builds page items for the current page's view items, and moves between pages under validation
 * and dependency expressions. The shared state is `form`, `dictionarySource` (the current
 * answers), `PageMediator` (dependency links for the shown page), `FormId` and `AppFormDataId`.
 * `SetFormId` or `SetForm` must run before `LoadPage`. Item events save answers and field actions
 * through commands and reload the answers. Submitting validates, sends the location, starts a
 * background resend of unsent data and leaves the screen.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using NORRIRA.Forms.Interface.Adapter.Providers;
using LiteDB;

using NORRIRA.Forms.Domain.Common.Expressions;
using NORRIRA.Forms.Domain.Common.Helpers;
using NORRIRA.Forms.Domain.Entities;
using NORRIRA.Forms.Shared.Enums;
using NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;
using Location = Microsoft.Maui.Devices.Sensors.Location;
using NORRIRA.Forms.Mobile.Infrastructure.Controls.FieldHandlers;
using MediatR;
using NORRIRA.Forms.Mobile.Infrastructure.Events;
using Microsoft.Extensions.Logging;
using NORRIRA.Forms.Mobile.Infrastructure.Common;
using NORRIRA.Forms.Mobile.Application.Common.Extensions;

namespace NORRIRA.Forms.Mobile.Infrastructure.ViewModels;

public partial class PageViewModel : ObservableObject
{

    private readonly ISender sender;
    private readonly ILogger<PageViewModel> _logger;

    [ObservableProperty] private string title;
    [ObservableProperty] private int currentPage;
    [ObservableProperty] private string currentPageName;
    [ObservableProperty] private string currentPageDescription;
    [ObservableProperty] private bool hasNextPage;
    [ObservableProperty] private bool hasPreviousPage;

    /// <summary>
    /// Links field names used in dependency conditions to the `OnDependencyChanged` handlers of the
    /// items that depend on them. `GoToPage` resets it, so it only holds links for the page on
    /// screen.
    /// </summary>
    private readonly PageMediator PageMediator;

    [ObservableProperty] private ObservableCollection<PageItem> pageItems = new();

    [ObservableProperty] private int totalPages;

    /// <summary>
    /// Shared by validation, expression evaluation and the item handlers. It is readonly, and
    /// `RefreshData` pushes new data into this same instance, so handlers that were given it keep
    /// seeing current answers.
    /// </summary>
    private readonly DictionaryDataSource dictionarySource;

    /// <summary>
    /// Stays null until `GetForm` fetches it or `SetForm` supplies it; `GetForm` only queries when
    /// it is null.
    /// </summary>
    private Form? form;

    public PageViewModel(ISender sender, ILogger<PageViewModel> logger)
    {
        this.sender = sender;
        _logger = logger;
        PageMediator = new PageMediator();

        dictionarySource = new(new Dictionary<string, object>());
        // Starts as true so the next command is not a submit before loading; `LoadPage` sets it
        // again from the page count.
        HasNextPage = true;
    }

    public async Task LoadPage()
    {
        // If no form can be obtained, loading stops here and the screen keeps its default values.
        await GetForm();

        if (form is null)
            return;

        CurrentPageName = form.Title;
        CurrentPageDescription = form.Description;
        TotalPages = form.Pages.Count;
        // Saved answers must load before page 1 is built, so its items see stored values and
        // `AppFormDataId` is set before any field-state command needs it.
        await RefreshData();
        await GoToPage(1);
        // For example, a 3-page form gives 1 < 3, which is true. A 1-page form gives false, so
        // Next brings up the submit prompt. `HasPreviousPage` keeps its default of false.
        HasNextPage = CurrentPage < TotalPages;
    }

    private bool ValidatePage()
    {
        var isValid = true;
        if (form is null)
            return false;
        // Uses `&=` so every item is checked and every error flag is set, instead of stopping at
        // the first failure.
        foreach (var pageItem in PageItems)
        {
            var pageItemIsValid = true;
            if (pageItem is SectionPageItem sectionPageItemValidate)
            {
                pageItemIsValid = sectionPageItemValidate.ValidateChildren(form, dictionarySource,null);
            }
            else if (pageItem is MultiSectionPageItem multiSectionPageValidate)
            {
                pageItemIsValid = multiSectionPageValidate.ValidateChildren(form, dictionarySource,null);
            }
            else
            {
                // Only plain items get `HasError` here; sections and multi-sections check their
                // own children.
                pageItemIsValid = ValidationExpression
                    .IsDependencyValid(pageItem.FieldId, form, dictionarySource, GetParentActionType);
                pageItem.HasError = !pageItemIsValid;
            }

            isValid &= pageItemIsValid;
        }

        if (!isValid)
        {
            // The alert is not awaited; the result is returned whatever the user does with it.
            var page = Microsoft.Maui.Controls.Application.Current?.Windows[0]?.Page;
            page?.DisplayAlert("Form Validation Error", "Please ensure all required information is provided",
                "Close");
        }

        return isValid;
    }

    private async Task GetForm()
    {
        // Queries only when no form is held yet and an id is set, so a form given through
        // `SetForm` is never fetched again.
        if (form is null && !string.IsNullOrEmpty(FormId))
        {
            var getAppForm =
                new Mobile.Application.UseCases.app.FormsUsecases.Queries.GetAppForm { Id = FormId };
            var response = await sender.Send(getAppForm);
            // LiteDB's `JsonSerializer` turns the stored form data into JSON text, and
            // `FormSerializer` parses that text into a `Form`.
            form = FormSerializer.FromJson(global::LiteDB.JsonSerializer.Serialize(response.FormData));
        }
    }

    private async Task RefreshData()
    {
        var getAppFormData = new Mobile.Application.UseCases.app.FormsUsecases.Queries.GetAppFormData() { RequestId = FormId };
        var response = await sender.Send(getAppFormData);
        // The id of the saved-data record, which `ItemOnStateChanged` and `GetParentActionType`
        // use to read and write field actions.
        AppFormDataId = response.Id.ToString();
        dictionarySource.UpdateSource(response.Data.ToDictionary());
    }

    public string? AppFormDataId { get; set; }
    /// <summary>
    /// handle submission of completed form
    /// </summary>
    private async Task SubmitForm()
    {
        // If validation fails, the user stays on the current page; the validation alert has
        // already been shown.
        if (!ValidatePage())
            return;
        // When no position is found, latitude and longitude are sent as null.
        var position = await LocationService.GetCurrentLocationAsync();
        var formReadyForSubmission =
            new Mobile.Application.UseCases.app.FormsUsecases.Commands.FormReadyForSubmission
            {
                RequestId = FormId,
                Latitude = position?.Latitude,
                Longitude = position?.Longitude
            };

        await sender.Send(formReadyForSubmission);

        // Fire-and-forget: the resend runs in the background and its task is dropped, so leaving
        // the form does not wait for network work.
        _ = Task.Run(() =>
        {
            var application = Microsoft.Maui.Controls.Application.Current;
            if (application is null)
                return;
            var appformservice = application.GetSubmissionService();
            appformservice.RetryUnsentDataAsync();
        });

        await ExitForm();
    }

    /// <summary>
    /// handle navigation to next page
    /// </summary>
    [RelayCommand]
    private async Task GoToNextPage()
    {
        // On the last page, Next becomes a submit prompt. With no current page the prompt counts
        // as "No".
        if (!HasNextPage)
        {
            if (await (GetCurrentPage()?.DisplayAlert("Submit Form",
                    "Do you want to submit this form?",
                    "Yes", "No") ?? Task.FromResult(false)))
            {
                await SubmitForm();
            }

            return;
        }

        if (form is null)
            return;
        // `CurrentPage` is 1-based, so indexing with it gives the next page. For example, on page
        // 2, `Pages[2]` is page 3. `HasNextPage` keeps the index within `Pages.Count`.
        var nextPage = form.Pages[CurrentPage];
        var dependency = nextPage?.Dependency;
        if (dependency is not null)
        {
            // The next page's condition is checked against the current answers. If it holds and
            // its action is Submit, the user is asked to submit instead of moving on.
            var valid = ExpressionBuilder.ValidateExpression(dependency.Condition, form,
                dictionarySource, null);

            if (valid && nextPage!.Dependency!.Action == ActionType.Submit)
            {
                if (await (GetCurrentPage()?.DisplayAlert("Submit Form", "Do you want to submit this form",
                        "Yes", "No") ?? Task.FromResult(false)))
                {
                    await SubmitForm();
                }

                return;
            }
        }

        // The current page is only validated once the submit-dependency check has passed.
        if(!ValidatePage())
            return;
            
        // `FormHelper` picks the target page from the answers, so pages may be skipped.
        var nextPageNumber = FormHelper.GetNextPage(form!,
            CurrentPage, PageDirection.Next, dictionarySource);
        // No target page, or a target equal to the current page, is treated as the end of the
        // form.
        if (nextPageNumber is null || nextPageNumber == currentPage)
        {
            if (await (GetCurrentPage()?.DisplayAlert("Submit Form",
                    "Do you want to submit this form?",
                    "Yes", "No") ?? Task.FromResult(false)))
            {
                await SubmitForm();
            }
        }
        else
        {
            // After each move the flags are recomputed. For example, moving to page 3 of 3 gives
            // `HasNextPage` false and `HasPreviousPage` true.
            await GoToPage(nextPageNumber.GetValueOrDefault(1));
            HasNextPage = CurrentPage < TotalPages;
            HasPreviousPage = CurrentPage > 1;
        }
    }

    [RelayCommand]
    private async Task ExitForm()
    {
        // Pops the top page from the first window's navigation stack; with no page it completes at
        // once with null.
        await (GetCurrentPage()?.NavigationProxy.PopAsync() ?? Task.FromResult<Microsoft.Maui.Controls.Page?>(null));
    }

    [RelayCommand]
    private async Task GoToPreviousPage()
    {
        if (!HasPreviousPage)
            return;

        // `form!` relies on `HasPreviousPage` only becoming true after a move, which needs a
        // loaded form. A null result falls back to page 1.
        var previousPageNumber = FormHelper.GetNextPage(form!,
            CurrentPage, PageDirection.Previous, dictionarySource);

        await GoToPage(previousPageNumber.GetValueOrDefault(1));
        HasNextPage = CurrentPage < TotalPages;
        HasPreviousPage = CurrentPage > 1;
    }

    private async Task GoToPage(int page)
    {
        try
        {
            // `CurrentPage` is set before rendering, so after a failed load it still shows the
            // requested number.
            CurrentPage = page;
            // Drops the previous page's dependency links before the new items register theirs.
            PageMediator.Reset();
            await GetForm(page);
        }
        catch
        {
            await (GetCurrentPage()?.DisplayAlert("Page Load error", "There seems to be an issue loading this page.",
                "Close") ?? Task.CompletedTask);
        }
    }

    /// <summary>
    /// Takes a 1-based number. Zero, a negative number or a number past the end returns without
    /// clearing `PageItems`.
    /// </summary>
    private async Task GetForm(int pageNumber)
    {
        if (pageNumber <= 0)
            return;

        if (form is null || form!.Pages.Count < pageNumber)
            return;

        TotalPages = form.Pages.Count;

        var page = form.Pages[pageNumber - 1];
        CurrentPageName = page.Title;
        CurrentPageDescription = page.Description;

        PageItems.Clear();

        // Builds items only from this page's view items; `PageItems` was emptied just above so the
        // previous page's items are gone.
        await ProcessViewItems(dictionarySource, form, page.ViewItems.ToArray());
    }

    private async Task ProcessViewItems(
        DictionaryDataSource dictionaryDataSource,
        Form appForm,
        params ViewItem[] viewItems)
    {
        if (dictionaryDataSource == null)
            throw new ArgumentNullException(nameof(dictionaryDataSource));
        if (appForm == null)
            throw new ArgumentNullException(nameof(appForm));
        if (viewItems == null)
            throw new ArgumentNullException(nameof(viewItems));

        // The array is reversed before it becomes a stack, so popping returns items in their
        // original order: `[A,B,C]` pops as A, B, C.
        var itemStack = new Stack<ViewItem>(viewItems.Reverse());

        // Runs for each built item. Because it is an async lambda typed as an `Action`, callers do
        // not wait past its first `await`.
        Action<PageItem> postProcessAction = async
            (pageItem) =>
        {
            if (this.form is null)
                return;

            // make the pageItem handle its own dependency on other items
            pageItem.OnCheckDependency +=
                ItemOnOnCheckDependency; 

            //add  dependency to global mediator to manage this dependencies 
            var dependency = pageItem.Dependency?.Condition;
            // The display visibility starts from the item's own setting, before any dependency run
            // changes it.
            pageItem.ItemVisibility = pageItem.Visibility;

            if (!string.IsNullOrWhiteSpace(dependency))
            {
                // Every field named in the condition is registered, so a change to any of them
                // re-runs this item's dependency check.
                var fields = ExpressionBuilder.GetFilterItems(dependency);
                foreach (var field in fields)
                {
                    PageMediator.Register(field.Item1, pageItem.OnDependencyChanged);
                }

                _logger.LogInformation($"Running dependency for {pageItem.FieldId} {pageItem.Label}");
                // An empty change event makes the item check its condition against the current
                // answers as it appears.
                await pageItem.OnDependencyChanged(new PageItemValueChangedEventArgs(null, null, ""));
            }

            // Every item goes into the mediator, but only items marked as page view items are
            // added to the visible list.
            PageMediator.AddPageItem(pageItem);

            if (pageItem.IsPageViewItem)
            {
                PageItems.Add(pageItem);
                try
                {
                    // Validating on load shows error markers at once; `null` is passed instead of
                    // the parent-action lookup.
                    if (pageItem is SectionPageItem sectionPageValidate)
                    {
                        sectionPageValidate.ValidateChildren(this.form, dictionarySource, null);
                    }
                    else if (pageItem is MultiSectionPageItem multiSectionPageValidate)
                    {
                        multiSectionPageValidate.ValidateChildren(this.form,dictionarySource, null);
                    }
                    else
                    {
                        var pageItemIsValid = ValidationExpression
                            .IsDependencyValid(pageItem.FieldId, this.form, dictionarySource, null);
                        pageItem.HasError = !pageItemIsValid;
                    }
                }
                catch
                {
                    // A failure shows an alert but leaves the item in the list.
                    GetCurrentPage()?.DisplayAlert("Page Load error",
                        "There seems to be an issue loading this page.", "Close");
                }
            }
        };

        while (itemStack.Count > 0)
        {
            var viewItem = itemStack.Pop();
            if (viewItem == null)
            {
                continue;
            }

            if (viewItem is ViewItem item)
            {
                var pageItem = CreateAndSetupPageItem(item, dictionaryDataSource, appForm, postProcessAction);
                // Defaults only fill empty values. For example, a value of `""` with a default
                // entry for its field takes the default, while `"x"` keeps its value.
                if (pageItem.Value is null || pageItem.Value is string strValue && string.IsNullOrWhiteSpace(strValue))
                {
                    if (_formDefaultData != null && _formDefaultData.ContainsKey(pageItem.FieldId))
                        pageItem.Value = _formDefaultData.GetValueOrDefault(pageItem.FieldId);
                }
                continue;
            }
        }
    }

    private PageItem CreateAndSetupPageItem(
        ViewItem formItem,
        DictionaryDataSource dictionaryDataSource,
        Form form,
        Action<PageItem> postProcessAction)
    {
        // The handler gets `postProcessAction` as well, then stored values for the item's id are
        // preloaded and the events are attached before post-processing.
        var pageItem = FieldHandlerFactory.BuildPageItemHandler()
            .Handle(formItem, dictionaryDataSource, postProcessAction);

        formItem.PreloadData(dictionaryDataSource.GetDictionary(formItem.Id));
        pageItem.OnStateChanged += ItemOnStateChanged;
        pageItem.OnPersistData += ItemOnOnPersistData;
        pageItem.OnVisibilityChange += ItemOnOnVisibilityChange;

        postProcessAction(pageItem);

        return pageItem;
    }

    /// <summary>
    /// Saves the item's new action for this field under the current saved-data record.
    /// </summary>
    private async Task ItemOnStateChanged(string fieldId, ActionType action)
    {
        var patchFieldState = new Mobile.Application.UseCases.app.FormsUsecases.Commands.PatchFieldState()
            { Action = action, FieldId = fieldId, FormDataId = AppFormDataId };
        await sender.Send(patchFieldState);
    }

    /// <summary>
    /// Evaluates synchronously and wraps the result in a completed task. A missing form or any
    /// error counts as not satisfied, and an error also shows an alert.
    /// </summary>
    private Task<bool> ItemOnOnCheckDependency(string dependencyCondition)
    {
        try
        {
            // retrieve the dependency action from the form and validate
            if(form is null)
                return Task.FromResult(false);
            return Task.FromResult(ExpressionBuilder.ValidateExpression(dependencyCondition, form,
                dictionarySource, GetParentActionType));
        }
        catch
        {
            GetCurrentPage()?.DisplayAlert("Page Load error",
                "There seems to be an issue loading this page.", "Close");
            return Task.FromResult(false);
        }
    }

    /// <summary>
    /// The callback must return an `ActionType` directly, so the query runs on the thread pool and
    /// the caller blocks until it ends. With no stored state, it returns `Enable`.
    /// </summary>
    private ActionType GetParentActionType(string fieldId)
    {
        var currentAction = ActionType.Enable;
        Task.Run(async () =>
        {
            //retrieve the fields current active action from the database 
            var result = await sender.Send(new Mobile.Application.UseCases.app.FormsUsecases.Queries.GetFieldState()
            {
                FieldId = fieldId,
                FormDataId = AppFormDataId
            });
            if (result != null)
            {
                currentAction = result.Action;
            }
        }).Wait();

        return currentAction;
    }

    private void ItemOnOnVisibilityChange(BasePageItem basePageItem)
    {
    }

    /// <summary>
    /// Saves the changed values, then reloads so `dictionarySource` matches what was stored.
    /// </summary>
    private async Task ItemOnOnPersistData(Dictionary<string, object> arg)
    {
        var patchFormData =
            new Mobile.Application.UseCases.app.FormsUsecases.Commands.PatchFormData()
                { FormData = arg, RequestId = FormId };
        await sender.Send(patchFormData);
        await RefreshData();
    }

    private Dictionary<string, object>? _formDefaultData = null;
    /// <summary>
    /// Only sets ids and defaults; `LoadPage` then fetches the form through `FormId`.
    /// </summary>
    public void SetFormId(string formId, string formTitle, Dictionary<string,object>? defaultData = null)
    {
        FormId = formId;
        Title = formTitle;
        _formDefaultData  = defaultData;
    }

    private string? FormId { get; set; }
    

    /// <summary>
    /// Supplies the form directly, so `GetForm` skips its query. `FormId` is still needed to load
    /// and save answers.
    /// </summary>
    public void SetForm(Form appForm, string formId, string formTitle, Dictionary<string, object>? defaultData = null)
    {
        form = appForm;
        FormId = formId;
        Title = formTitle;
        _formDefaultData = defaultData;
    }

    private Microsoft.Maui.Controls.Page? GetCurrentPage()
    {
        // The first window's page is used for alerts and navigation. It is null when there is no
        // running application.
        return Microsoft.Maui.Controls.Application.Current?.Windows[0].Page;
    }
}
