using Application.Common.Interfaces;

namespace Infrastructure.FileCleaner;

/// <summary>
/// Archives and deletes old files as the file cleaner rules of the configured categories say.
/// </summary>
public class FileCleanerService : IFileCleanerService
{
    public Task CleanAsync(CancellationToken cancellationToken)
    {
        throw new NotImplementedException("Start-up services and scheduled jobs");
    }
}
