using System.Net;

namespace Application.Common.Exceptions;

/// <summary>
/// A call to the OVP backend that failed or was answered with an error.
/// </summary>
public class ApiException : Exception
{
    public HttpStatusCode? StatusCode { get; }

    public string? ReasonPhrase { get; }

    public ApiException(HttpStatusCode? statusCode, string? reasonPhrase, Exception? innerException = null)
        : base($"OVP API call failed: {(statusCode is null ? "no answer" : ((int)statusCode).ToString())} {reasonPhrase}", innerException)
    {
        StatusCode = statusCode;
        ReasonPhrase = reasonPhrase;
    }
}
