/*
 * Drives the mobile app end to end on the device host, against the running API, using the services
 * and pages that AppFixture provides. Each test runs its steps through the device dispatcher and
 * resolves services from the device's container with Get. OpenFromServer switches to the server
 * list, pages through it until a given form appears, and opens that form. The tests then check
 * three things through MediatR queries: what is stored locally, which version a form-id lookup
 * returns, and the pending notification count. They also check that the list recovers after a
 * failed load.
 */
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Commands;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries;
using NORRIRA.Forms.Mobile.Application.UseCases.app.PushNotifications.Queries;
using NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;
using NORRIRA.Forms.Mobile.Infrastructure.ViewModels;
using NORRIRA.Forms.Mobile.Infrastructure.Views;
using NORRIRA.Forms.Mobile.Domain.Entities;
using MobileHost;
using Microsoft.Extensions.Http;
using Microsoft.Extensions.Options;

namespace NORRIRA.Forms.Mobile.App.Tests;

/// <summary>Issue 8 jobs, run from the app's start on the device host, against the running API.</summary>
public partial class MobileAppJobsTests(AppFixture app) : IClassFixture<AppFixture>
{
    /// <summary>
    /// Resolves from the device's root provider; GetRequiredService throws when the type is not
    /// registered, which fails the test at once.
    /// </summary>
    private T Get<T>() where T : notnull => app.Device.Services.GetRequiredService<T>();

    /// <summary>Browses the server list (paged) until the form shows, and opens it.</summary>
    private async Task<PageViewModel> OpenFromServer(Guid formId)
    {
        // Tab 1 must hold the server forms list; the cast on the next line throws if the current
        // page is bound to anything else.
        app.Device.ShowTab(1);
        var list = (FormsListViewModel)app.Device.CurrentPage.BindingContext;
        // Waits for the first load to finish, so the loop below does not search a list that is
        // still filling.
        app.Wait(() => !list.IsLoading);
        // Each GetAllFormsCommand call is expected to add the next page. Asserting HasMoreItems
        // first makes the test fail, rather than loop forever, when the form is on no page.
        while (list.Forms.All(x => x.Id != formId))
        {
            Assert.True(list.HasMoreItems);
            await list.GetAllFormsCommand.ExecuteAsync(null);
        }
        // Selecting a form navigates, so CurrentPage is read again only after the command
        // completes.
        await list.FormSelectedCommand.ExecuteAsync(list.Forms.First(x => x.Id == formId));
        var page = (PageViewModel)app.Device.CurrentPage.BindingContext;
        // Waits until the page items are built, so callers can read the rendered texts.
        app.Wait(() => page.PageItems.Count > 0);
        return page;
    }

    [Fact]
    public void Browse_the_server_forms_and_open_one_which_is_kept_on_the_device()
    {
        // Runs the whole body on the device dispatcher, so every command and every page read
        // happen there.
        app.Device.Dispatcher.Run(async () =>
        {
            var formId = app.BrowseFormId;

            var page = await OpenFromServer(formId);

            Assert.Contains("Your name", DeviceHost.TextsOf(app.Device.CurrentPage));
            Assert.False(page.HasNextPage);
            var application = Microsoft.Maui.Controls.Application.Current;
            Microsoft.Maui.Controls.Application.Current = null;
            // The finally restores Application.Current even if the command throws, so later steps
            // and tests see the original application.
            try { await page.GoToNextPageCommand.ExecuteAsync(null); }
            finally { Microsoft.Maui.Controls.Application.Current = application; }
            // After the single page is finished, the form must be stored locally: the query and
            // FormsViewModel's list both have to contain it.
            var local = await Get<ISender>().Send(new GetLocalForms());
            Assert.Contains(local, x => x.FormId == formId);
            Assert.Contains(Get<FormsViewModel>().Forms, x => x.FormId == formId);
            await page.ExitFormCommand.ExecuteAsync(null);

            // Two versions of one form kept on the device: the lookup by form id alone gives the latest.
            var versioned = Guid.NewGuid();
            // Stores two versions that share one FormId; the lookup by FormId alone must return
            // version 2.
            await Get<ISender>().Send(new StoreForms { Forms = [new AppForm { FormId = versioned, FormName = "v1", FormVersionId = 1 }, new AppForm { FormId = versioned, FormName = "v2", FormVersionId = 2 }] });
            Assert.Equal(2, (await Get<ISender>().Send(new GetAppFormByFormId { FormId = versioned })).FormVersionId);

            // A page that fails to load (the phone offline) is loaded on the next try.
            var list = Get<FormsListViewModel>();
            // HttpClientActions run on each client the factory creates for "maui-client". The
            // added action sends the next load to an address where it is expected to fail.
            // Removing it afterwards restores later clients.
            var client = Get<IOptionsMonitor<HttpClientFactoryOptions>>().Get("maui-client");
            Action<HttpClient> offline = c => c.BaseAddress = new Uri("http://127.0.0.1:9/");
            client.HttpClientActions.Add(offline);
            await list.GetAllFormsCommand.ExecuteAsync(null);
            client.HttpClientActions.Remove(offline);
            // Dialogs[^1] is the most recent dialog, which is the one raised by the failed load.
            Assert.StartsWith("Forms load error", DeviceServices.Dialogs[^1]);
            // The same command, run with the normal address, must now fill the list.
            await list.GetAllFormsCommand.ExecuteAsync(null);
            Assert.NotEmpty(list.Forms);
        });
    }

    [Fact]
    public void Push_notices_received_are_stored_and_counted()
    {
        app.Device.Dispatcher.Run(async () =>
        {
            var before = await Get<ISender>().Send(new GetPendingNotificationsCount());
            using var scope = app.Device.Services.CreateScope();
            // The push service comes from a fresh scope that is disposed when the body ends.
            await scope.ServiceProvider.GetRequiredService<IPushNotificationService>().OnMessageReceived("Form updated");

            // One received message must raise the pending count by exactly one.
            Assert.Equal(before + 1, await Get<ISender>().Send(new GetPendingNotificationsCount()));
        });
    }
}
