namespace Application.Constants.Shared;

/// <summary>
/// The lights of the Delcom USB lamp.
/// </summary>
public enum DelcomColors
{
    Off,
    Green,
    Yellow,
    Red
}
