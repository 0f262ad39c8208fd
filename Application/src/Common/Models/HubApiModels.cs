namespace Application.Common.Models;

/// <summary>
/// The hub API's answer to a customer lookup: the customer as the settings keep it.
/// </summary>
public class CustomerInfoResponse : CustomerInfo;

public class FindCustomerByHostnameRequest
{
    public string Hostname { get; set; } = string.Empty;
}

public class AbsVersionRequest
{
    public string AbsVersion { get; set; } = string.Empty;

    public DateTime AbsVersionDate { get; set; }
}
