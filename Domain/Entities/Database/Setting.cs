namespace Domain.Entities.Database;

/// <summary>
/// A key and value row of the settings table.
/// </summary>
public class Setting
{
    public int Id { get; set; }

    public string Key { get; set; } = string.Empty;

    public string? Value { get; set; }
}
