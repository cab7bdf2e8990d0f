using MediatR;
using NORRIRA.Forms.Mobile.Application.Notifications;
using NORRIRA.Forms.Mobile.Infrastructure.ViewModels;

namespace NORRIRA.Forms.Mobile.Infrastructure.Notifications;

/// <summary>
/// Forms stored on the device join the device's list at once, on the main thread.
/// </summary>
public class FormAddedEventHandler(FormsViewModel formsViewModel) : INotificationHandler<FormAddedEvent>
{
    public Task Handle(FormAddedEvent notification, CancellationToken cancellationToken) =>
        MainThread.InvokeOnMainThreadAsync(() => formsViewModel.AddItems(notification.Forms));
}
