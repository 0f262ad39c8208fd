namespace Application.Common.Http;

/// <summary>
/// An API that TClient calls with a token got by the resource owner password grant.
/// </summary>
public class RopcApiOptions<TClient>
{
    public string BaseAddress { get; set; } = string.Empty;

    public string Username { get; set; } = string.Empty;

    public string Password { get; set; } = string.Empty;
}
