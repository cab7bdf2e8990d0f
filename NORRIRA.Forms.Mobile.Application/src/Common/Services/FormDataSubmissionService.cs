using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NORRIRA.Forms.Mobile.Application.UseCases.app.FormsUsecases.Commands;

namespace NORRIRA.Forms.Mobile.Application.Common.Services
{
    /// <summary>
    /// Runs SubmitPendingFormData in its own scope, one run at a time, so two runs never pick up
    /// the same records.
    /// </summary>
    public class FormDataSubmissionService(IServiceScopeFactory scopeFactory, ILogger<FormDataSubmissionService> logger) : IFormDataSubmissionService
    {
        private readonly SemaphoreSlim _running = new(1, 1);

        public async Task RetryUnsentDataAsync()
        {
            await _running.WaitAsync();
            try
            {
                using var scope = scopeFactory.CreateScope();
                await scope.ServiceProvider.GetRequiredService<ISender>().Send(new SubmitPendingFormData());
            }
            catch (Exception ex)
            {
                // Called without await from the UI, so a failure is logged here rather than lost.
                logger.LogError(ex, "Submitting pending form data failed");
            }
            finally
            {
                _running.Release();
            }
        }
    }
}
