namespace Domain.Entities.Legacy;

/// <summary>
/// A category (section) of the customer, as the OVP backend lists it.
/// </summary>
public class ABSCategoryModel
{
    public int Id { get; set; }

    public string? Title { get; set; }

    public string? Code { get; set; }
}
