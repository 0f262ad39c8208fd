namespace Domain.Entities.Legacy;

/// <summary>
/// A location of the customer, as the OVP backend lists it.
/// </summary>
public class ABSLocationModel
{
    public int Id { get; set; }

    public string? Name { get; set; }
}
