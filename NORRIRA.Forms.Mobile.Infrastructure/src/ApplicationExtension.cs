using NORRIRA.Forms.Mobile.Application.Common;
using LANBERO.Mobile.Infrastructure;
using Microsoft.Extensions.DependencyInjection;

namespace NORRIRA.Forms.Mobile.Infrastructure;

/// <summary>
/// Extension class for <see cref="Microsoft.Maui.Controls.Application"/>
/// </summary>
public static class ApplicationExtension
{
    /// <summary>
    /// Gets the <see cref="IFormDataSubmissionService"/> from the service provider
    /// </summary>
    public static IFormDataSubmissionService GetSubmissionService(this Microsoft.Maui.Controls.Application application)
    {
        // Resolves from the static AppInit provider rather than the application instance; the
        // null-forgiving operator hides a null result when the service is unregistered.
        return AppInit.ServiceProvider.GetService<IFormDataSubmissionService>()!;
    }
}
