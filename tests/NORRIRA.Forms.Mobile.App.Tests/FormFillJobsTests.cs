/*
 * Drives the running app through its view models and commands on the device dispatcher. The tests
 * cover filling a two-page form, taking and deleting photos, repeatable sections, the local form
 * list, submission, and retrying a failed upload. Most tests open a seeded server form with
 * OpenFromServer and set values on its PageItems. They then check the result in one of three
 * places: the rendered texts via DeviceHost.TextsOf, the device store through MediatR queries, or
 * the server through the fixture's client. Item and Stored are the shared lookups for a field on
 * the current page and for the saved answers.
 */
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Queries;
using NORRIRA.Forms.Mobile.Infrastructure.Common.FormPages;
using NORRIRA.Forms.Mobile.Infrastructure.ViewModels;
using NORRIRA.Forms.Shared.Enums;
using System.Text.Json;
using MobileHost;
using NORRIRA.Forms.Mobile.Domain.Entities;
using NORRIRA.Forms.Mobile.Application.Common.Extensions;
using NORRIRA.Forms.Mobile.Application.Common;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Commands;
using Microsoft.Extensions.Http;
using Microsoft.Extensions.Options;

namespace NORRIRA.Forms.Mobile.App.Tests;

public partial class MobileAppJobsTests
{
    /// <summary>
    /// Searches only the items of the page currently shown; First throws if that page has no field
    /// with the id.
    /// </summary>
    private PageItem Item(PageViewModel page, string id) => page.PageItems.First(x => x.FieldId == id);

    [Fact]
    public void Fill_a_form_page_by_page_and_find_the_answers_after_reopening()
    {
        app.Device.Dispatcher.Run(async () =>
        {
            var page = await OpenFromServer(app.Forms["Fill"]);
            // "why" starts hidden because colour is not yet blue.
            Assert.False(Item(page, "why").IsVisible);
            // No rendered text may be the PageItem type name.
            Assert.DoesNotContain(nameof(PageItem), DeviceHost.TextsOf(app.Device.CurrentPage));

            // Dialogs are cleared so the next assertion only sees messages raised by this attempt.
            DeviceServices.Dialogs.Clear();
            // The required "name" field is empty, so the move is refused: the page stays at 1 and
            // a validation dialog is raised.
            await page.GoToNextPageCommand.ExecuteAsync(null);
            Assert.Equal(1, page.CurrentPage);
            Assert.Contains(DeviceServices.Dialogs, x => x.StartsWith("Form Validation Error"));

            Item(page, "name").Value = "Ann";
            Item(page, "age").Value = "42";
            Item(page, "when").Value = new DateTime(2024, 5, 6);
            Item(page, "colour").Value = "blue";
            Item(page, "size").Value = "L";
            Item(page, "agree").Value = true;
            Item(page, "level").Value = "High";
            // "why" only shows after colour becomes blue, and the dispatcher has to be pumped for
            // that update to land.
            app.Wait(() => Item(page, "why").IsVisible);
            Item(page, "why").Value = "Sky";
            await page.GoToNextPageCommand.ExecuteAsync(null);
            Assert.Equal(2, page.CurrentPage);
            // Page 2 holds just the section, whose only child is "note".
            var section = (SectionPageItem)page.PageItems.Single();
            section.Children.Single().Value = "Checked";
            // Going back must bring page 1's answers back.
            await page.GoToPreviousPageCommand.ExecuteAsync(null);
            Assert.Equal("Ann", Item(page, "name").Value);
            await page.ExitFormCommand.ExecuteAsync(null);

            // The exited form should appear in the local list under its title. Tapping it pushes a
            // new page whose binding context is the reopened form.
            var list = Get<FormsViewModel>();
            app.Wait(() => list.Forms.Any(x => x.FormName == page.Title));
            await list.TapCommand.ExecuteAsync(list.Forms.First(x => x.FormName == page.Title));
            var reopened = (PageViewModel)app.Device.CurrentPage.BindingContext;
            app.Wait(() => reopened.PageItems.Count > 0);
            var shown = DeviceHost.TextsOf(app.Device.CurrentPage);
            // Expected rendered forms: entries in angle brackets, pickers with a trailing " v",
            // the toggle as "(on)", and the date as yyyy-MM-dd.
            foreach (var text in new[] { "<Ann>", "<42>", "<2024-05-06>", "<blue v>", "<L v>", "(on)", "<Sky>" })
            {
                Assert.Contains(text, shown);
            }
            // The segment's answer is checked through its value rather than the rendered texts.
            Assert.Equal("High", Item(reopened, "level").Value);
            // "<Checked>" must appear on the second page after reopening.
            await reopened.GoToNextPageCommand.ExecuteAsync(null);
            Assert.Contains("<Checked>", DeviceHost.TextsOf(app.Device.CurrentPage));
            await reopened.ExitFormCommand.ExecuteAsync(null);
        });
    }

    /// <summary>
    /// Two queries: the local form is found by title, then its stored answers are fetched by that
    /// form's id and turned into a dictionary.
    /// </summary>
    private async Task<Dictionary<string, object>> Stored(PageViewModel page) =>
        (await Get<ISender>().Send(new GetAppFormData { RequestId = (await Get<ISender>().Send(new GetLocalForms())).First(x => x.FormName == page.Title).Id.ToString() })).Data.ToDictionary();

    [Fact]
    public void Photos_on_an_image_field_are_taken_picked_chosen_and_deleted()
    {
        app.Device.Dispatcher.Run(async () =>
        {
            var page = await OpenFromServer(app.Forms["Photos"]);
            var image = (ImagePageItem)page.PageItems.Single();
            // Two files go into the device's photos directory before the uploads below.
            File.WriteAllBytes(Path.Combine(DeviceServices.Settings.PhotosDirectory, $"{Guid.NewGuid():N}.jpg"), [0xFF, 0xD8, 0xFF, 0xD9]);
            File.WriteAllBytes(Path.Combine(DeviceServices.Settings.PhotosDirectory, $"{Guid.NewGuid():N}.jpg"), [0xFF, 0xD8, 0xFF, 0xD9]);

            var application = Microsoft.Maui.Controls.Application.Current;
            // With no current Application, this upload must add nothing; the counts of 1 and 2
            // checked later only hold if it did not.
            Microsoft.Maui.Controls.Application.Current = null;
            image.UploadCommand.Execute(null);
            Microsoft.Maui.Controls.Application.Current = application;
            // Queued answers reply to the source prompt: the camera first, the photo library next.
            DeviceServices.Answers.Enqueue("Camera");
            image.UploadCommand.Execute(null);
            app.Wait(() => image.Thumbnails.Count == 1);
            DeviceServices.Answers.Enqueue("Photos");
            image.UploadCommand.Execute(null);
            app.Wait(() => image.Thumbnails.Count == 2);
            // After the second upload, the newer photo is the selected one.
            Assert.Equal(1, image.SelectedIndex);
            var first = image.Thumbnails[0];
            // Thumbnail entries are paths relative to the app data directory.
            Assert.True(File.Exists(Path.Combine(DeviceServices.Settings.AppDataDirectory, first)));

            // Choosing the first thumbnail moves the selection to index 0, so the delete removes
            // that one. Only the second photo should remain.
            image.SelectedImage = first;
            Assert.Equal(0, image.SelectedIndex);
            image.DeleteCommand.Execute(null);
            Assert.Equal([image.Thumbnails[0]], image.Thumbnails);
            Assert.NotEqual(first, image.Thumbnails[0]);
            // The store must end up with exactly one entry under "photo".
            app.Wait(() => Stored(page).Result["photo"] is List<Dictionary<string, object>> { Count: 1 });
            await page.ExitFormCommand.ExecuteAsync(null);
        });
    }

    [Fact]
    public void Repeatable_section_gets_an_entry_added_and_filled()
    {
        app.Device.Dispatcher.Run(async () =>
        {
            var page = await OpenFromServer(app.Forms["Repeats"]);
            var section = (MultiSectionPageItem)page.PageItems.Single();
            // The section starts with one entry; AddChildCommand appends a second one.
            section.Children[0].Children.Single().Value = "Hall";
            section.AddChildCommand.Execute(null);
            Assert.Equal(2, section.Children.Count);
            section.Children[1].Children.Single().Value = "Kitchen";

            // The stored list keeps entries in the order they were added, each a dictionary keyed
            // by field id.
            app.Wait(() => Stored(page).Result["visits"] is List<Dictionary<string, object>> { Count: 2 } rooms
                            && rooms[1]["room"] as string == "Kitchen" && rooms[0]["room"] as string == "Hall");
            await page.ExitFormCommand.ExecuteAsync(null);
        });
    }

    [Fact]
    public void List_the_forms_on_the_device_and_open_one()
    {
        app.Device.Dispatcher.Run(async () =>
        {
            // Opens the Browse form once so it is saved on the device, then leaves it.
            var name = (await OpenFromServer(app.BrowseFormId)).Title;
            await ((PageViewModel)app.Device.CurrentPage.BindingContext).ExitFormCommand.ExecuteAsync(null);
            // Tab 0 shows the local forms list, and its binding context is the list's view model.
            app.Device.ShowTab(0);
            var list = (FormsViewModel)app.Device.CurrentPage.BindingContext;
            app.Wait(() => DeviceHost.TextsOf(app.Device.CurrentPage).Contains(name));

            await list.TapCommand.ExecuteAsync(list.Forms.First(x => x.FormName == name));
            var page = (PageViewModel)app.Device.CurrentPage.BindingContext;
            app.Wait(() => page.PageItems.Count > 0);
            Assert.Contains("Your name", DeviceHost.TextsOf(app.Device.CurrentPage));
            await page.ExitFormCommand.ExecuteAsync(null);
        });
    }

    [Fact]
    public void Submit_a_form_which_is_uploaded_with_its_photo_and_keeps_the_result()
    {
        app.Device.Dispatcher.Run(async () =>
        {
            var page = await OpenFromServer(app.Forms["Submit"]);
            Item(page, "name").Value = "Ann";
            File.WriteAllBytes(Path.Combine(DeviceServices.Settings.PhotosDirectory, $"{Guid.NewGuid():N}.jpg"), [0xFF, 0xD8, 0xFF, 0xD9]);
            var image = (ImagePageItem)Item(page, "photo");
            image.UploadCommand.Execute(null);
            app.Wait(() => image.Thumbnails.Count == 1);
            var photo = image.Thumbnails[0];

            // The form has a single page, so moving next asks to submit. The queued "Yes" confirms
            // it, and the app leaves the form page.
            DeviceServices.Answers.Enqueue("Yes");
            await page.GoToNextPageCommand.ExecuteAsync(null);
            Assert.IsNotType<PageViewModel>(app.Device.CurrentPage.BindingContext);
            var localForm = (await Get<ISender>().Send(new GetLocalForms())).First(x => x.FormName == page.Title);
            AppFormData data = null;
            // Polls the store until the upload completes, keeping the last read in data for the
            // checks below.
            app.Wait(() => (data = Get<ISender>().Send(new GetAppFormData { RequestId = localForm.Id.ToString() }).Result).SubmissionResult == SubmissionResultType.Completed);

            Assert.NotNull(data.SubmittedOn);
            Assert.Equal(51.5074, data.EndLocation.Latitude);
            // Reads the submission back from the server using the CloudId the app stored.
            var onServer = JsonDocument.Parse(await app.CreateClient().GetStringAsync($"api/v1/form-data?Id={data.CloudId}")).RootElement;
            Assert.Equal("Ann", onServer.GetProperty("formData").GetProperty("name").GetString());
            // The photo is stored on the server under the same name as its thumbnail entry.
            Assert.True(File.Exists(Path.Combine(AppFixture.ImageDirectory, photo)));
        });
    }

    [Fact]
    public void Failed_upload_is_marked_Failed_then_sent_on_the_next_run()
    {
        app.Device.Dispatcher.Run(async () =>
        {
            var sender = Get<ISender>();
            // The form and its data are made directly through commands, without the UI. The
            // request id is the new server form's id.
            var requestId = (await app.CreateForm($"Retry {Guid.NewGuid():N}", AppFixture.TextField)).ToString();
            await sender.Send(new CreateFormData { RequestId = requestId });
            await sender.Send(new PatchFormData { RequestId = requestId, FormData = new() { ["name"] = "Ann" } });
            await sender.Send(new FormReadyForSubmission { RequestId = requestId });
            // The phone is offline: the app's API client is pointed where nothing answers.
            var client = Get<IOptionsMonitor<HttpClientFactoryOptions>>().Get("maui-client");
            Action<HttpClient> offline = c => c.BaseAddress = new Uri("http://127.0.0.1:9/");
            client.HttpClientActions.Add(offline);
            await Get<IFormDataSubmissionService>().RetryUnsentDataAsync();
            // Removed straight after, so the second retry uses the real API address.
            client.HttpClientActions.Remove(offline);

            var failed = await sender.Send(new GetAppFormData { RequestId = requestId });
            Assert.Equal(SubmissionResultType.Failed, failed.SubmissionResult);
            // A failed send leaves the data marked Failed with no CloudId.
            Assert.Null(failed.CloudId);
            await Get<IFormDataSubmissionService>().RetryUnsentDataAsync();
            var sent = await sender.Send(new GetAppFormData { RequestId = requestId });
            Assert.Equal(SubmissionResultType.Completed, sent.SubmissionResult);
            Assert.NotNull(sent.CloudId);
        });
    }
}
