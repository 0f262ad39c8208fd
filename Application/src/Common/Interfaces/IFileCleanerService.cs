namespace Application.Common.Interfaces;

/// <summary>
/// Archives and deletes old files as the file cleaner rules of the categories say.
/// </summary>
public interface IFileCleanerService
{
    Task CleanAsync(CancellationToken cancellationToken);
}
