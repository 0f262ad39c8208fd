namespace Domain.Entities.NDI;

/// <summary>
/// A single move request for an NDI camera. Pan, Tilt and Zoom are raw floats and no range is
/// enforced here.
/// </summary>
public class NDIPTZCommandEntity
{

    /// <summary>
    /// The Uri of the NDI TCP Tally
    /// </summary>
    public required Uri? Uri { get; set; }

    /// <summary>
    /// The horizontal movement
    /// </summary>
    public float Pan { get; set; }

    /// <summary>
    /// The zoom amount
    /// </summary>
    public float Zoom { get; set; }

    /// <summary>
    /// The vertical movement
    /// </summary>
    public float Tilt { get; set; }

}
