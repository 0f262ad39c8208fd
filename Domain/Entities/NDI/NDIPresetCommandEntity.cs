namespace Domain.Entities.NDI;

/// <summary>
/// The target address is required at construction, but it may still be explicitly null.
/// </summary>
public  class NDIPresetCommandEntity
{

    /// <summary>
    /// The Uri of the NDI TCP Tally
    /// </summary>
    public required Uri? Uri { get; set; }

    /// <summary>
    /// The preset to recall
    /// </summary>
    public int PresetNumber { get; set; }

    /// <summary>
    /// The rate to recall with (not applicable to all models)
    /// </summary>
    public float Speed { get; set; }


}
