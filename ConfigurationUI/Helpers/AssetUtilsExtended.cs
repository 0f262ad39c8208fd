using System.Reflection;

namespace ConfigurationUI.Helpers;

public static class AssetUtilsExtended
{
    /// <summary>An image embedded in this assembly, by its full resource name; null when there is none.</summary>
    public static Image? LoadBitmapFromEmbeddedResource(string resourceName)
    {
        using var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
        return stream == null ? null : new Bitmap(stream);
    }
}
