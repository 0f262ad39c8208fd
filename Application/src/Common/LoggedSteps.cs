using Microsoft.Extensions.Logging;

namespace Application.Common;

internal static class LoggedSteps
{
    /// <summary>Runs a step of a longer task; a failure is logged, and the task goes on.</summary>
    public static async Task Step(this ILogger logger, Func<Task> step, string failure, params object?[] arguments)
    {
        try
        {
            await step();
        }
        catch (Exception ex)
        {
            logger.LogError(ex, failure, arguments);
        }
    }
}
