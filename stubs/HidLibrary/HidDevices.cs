// Stand-in for the HidLibrary package (not served by NuGet here) and the HID devices it reaches:
// only the members ABS calls, written from those calls.
namespace HidLibrary;

/// <summary>
/// The HID devices attached to this machine.
/// </summary>
public static class HidDevices
{
    public static IEnumerable<HidDevice> Enumerate()
    {
        throw new NotImplementedException("Seats, cameras, microphones, NDI and the USB lamp");
    }
}

/// <summary>
/// One HID device.
/// </summary>
public class HidDevice
{
    public string Description { get; protected set; } = string.Empty;

    public string DevicePath { get; protected set; } = string.Empty;

    public HidDeviceAttributes Attributes { get; protected set; } = new(0, 0);

    public virtual void OpenDevice() => throw new NotImplementedException("Seats, cameras, microphones, NDI and the USB lamp");

    public virtual void CloseDevice() => throw new NotImplementedException("Seats, cameras, microphones, NDI and the USB lamp");

    public virtual bool WriteFeatureData(byte[] data) => throw new NotImplementedException("Seats, cameras, microphones, NDI and the USB lamp");

    public virtual bool ReadFeatureData(out byte[] data, byte reportId = 0) => throw new NotImplementedException("Seats, cameras, microphones, NDI and the USB lamp");

    public virtual bool ReadManufacturer(out byte[] data) => throw new NotImplementedException("Seats, cameras, microphones, NDI and the USB lamp");

    public virtual bool ReadProduct(out byte[] data) => throw new NotImplementedException("Seats, cameras, microphones, NDI and the USB lamp");
}

/// <summary>
/// The USB vendor and product of a HID device.
/// </summary>
public class HidDeviceAttributes
{
    public HidDeviceAttributes(int vendorId, int productId)
    {
        VendorId = vendorId;
        ProductId = productId;
    }

    public int VendorId { get; }

    public int ProductId { get; }
}
