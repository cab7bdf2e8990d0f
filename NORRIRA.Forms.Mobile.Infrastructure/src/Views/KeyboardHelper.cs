/*
 * Relays a keyboard height to every subscriber of a static event, passing no sender.
 */
namespace NORRIRA.Forms.Mobile.Infrastructure.Views;

public static class KeyboardHelper
{
    public static event EventHandler<double>? KeyboardHeightChanged;

    public static void NotifyKeyboardHeight(double height)
    {
        KeyboardHeightChanged?.Invoke(null, height);
    }
}
