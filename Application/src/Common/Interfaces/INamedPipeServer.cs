namespace Application.Common.Interfaces;

/// <summary>
/// Takes seat commands from local programs over a named pipe; runs until the process ends.
/// </summary>
public interface INamedPipeServer
{
    Task Start();
}
