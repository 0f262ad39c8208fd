namespace Application.Common.Models;

/// <summary>
/// The hub API's answer to a customer lookup.
/// </summary>
public class CustomerInfoResponse
{
    public string CustomerGuid { get; set; } = string.Empty;

    public int CustomerId { get; set; }

    public string? CustomerName { get; set; }

    public string? BaseAddress { get; set; }

    public string? ProductType { get; set; }

    public string? Version { get; set; }

    public string? CountryCode { get; set; }

    public bool IsInternal { get; set; }
}

public class FindCustomerByHostnameRequest
{
    public string Hostname { get; set; } = string.Empty;
}

public class AbsVersionRequest
{
    public string AbsVersion { get; set; } = string.Empty;

    public DateTime AbsVersionDate { get; set; }
}
