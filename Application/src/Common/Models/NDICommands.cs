namespace Application.Common.Models;

/// <summary>
/// Recall a stored preset on the NDI camera at Uri.
/// </summary>
public class NDIPresetCommand
{
    public Uri? Uri { get; set; }

    public int PresetNumber { get; set; }

    public float Speed { get; set; }
}

/// <summary>
/// Pan, tilt and zoom the NDI camera at Uri.
/// </summary>
public class NDIPTZCommand
{
    public Uri? Uri { get; set; }

    public float Pan { get; set; }

    public float Tilt { get; set; }

    public float Zoom { get; set; }
}
