namespace Application.Contracts;

/// <summary>
/// Contracts of the application layer. ObsStreamBase imports this namespace; nothing in it is
/// used yet.
/// </summary>
public static class ContractsNamespace
{
}
