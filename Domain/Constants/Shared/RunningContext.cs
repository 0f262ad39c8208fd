namespace Application.Constants.Shared;

/// <summary>
/// The edition of the backend that is running.
/// </summary>
public enum RunningContext
{
    Console,
    WindowsService
}
