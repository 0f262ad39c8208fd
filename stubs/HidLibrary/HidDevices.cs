// Stand-in for the HidLibrary package (not served by NuGet here) and the HID devices it reaches:
// one simulated Delcom USB lamp (vendor 0x0FC9, product 0xB080) that answers the status feature
// report and keeps its LED state from the feature packets written to it, printing each change.
// Only the members ABS calls, written from those calls.
namespace HidLibrary;

/// <summary>
/// The HID devices attached to this machine.
/// </summary>
public static class HidDevices
{
    public static IEnumerable<HidDevice> Enumerate()
    {
        return [new DelcomLamp()];
    }
}

/// <summary>
/// One HID device.
/// </summary>
public abstract class HidDevice
{
    public string Description { get; protected set; } = string.Empty;

    public string DevicePath { get; protected set; } = string.Empty;

    public HidDeviceAttributes Attributes { get; protected set; } = new(0, 0);

    public abstract void OpenDevice();

    public abstract void CloseDevice();

    public abstract bool WriteFeatureData(byte[] data);

    public abstract bool ReadFeatureData(out byte[] data, byte reportId = 0);

    public abstract bool ReadManufacturer(out byte[] data);

    public abstract bool ReadProduct(out byte[] data);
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

/// <summary>
/// The simulated Delcom lamp. Its lights are one lamp however often it is enumerated, so their
/// state is kept once. Green, yellow and red are the bits 1, 2 and 4.
/// </summary>
public class DelcomLamp : HidDevice
{
    private static readonly object Sync = new();
    private static int lit;
    private static int flashing;
    private bool open;

    public DelcomLamp()
    {
        Description = "Delcom USB visual indicator (simulated)";
        DevicePath = "/dev/hidraw-delcom-simulated";
        Attributes = new HidDeviceAttributes(0x0FC9, 0xB080);
    }

    /// <summary>The lit lights and which of them flash, as "red flashing", "green" or "off".</summary>
    public static string State
    {
        get
        {
            lock (Sync)
            {
                var names = new[] { (1, "green"), (2, "yellow"), (4, "red") }.Where(c => (lit & c.Item1) != 0)
                    .Select(c => (flashing & c.Item1) != 0 ? c.Item2 + " flashing" : c.Item2).ToList();
                return names.Count == 0 ? "off" : string.Join(", ", names);
            }
        }
    }

    public override void OpenDevice() => open = true;

    public override void CloseDevice() => open = false;

    /// <summary>
    /// Packets of command 101: minor 12 lights the bits of byte 2 and puts out those of byte 3;
    /// minor 20 stops the bits of byte 2 flashing and makes those of byte 3 flash.
    /// </summary>
    public override bool WriteFeatureData(byte[] data)
    {
        if (!open || data.Length < 4 || data[0] != 101)
        {
            return false;
        }

        lock (Sync)
        {
            var before = State;
            switch (data[1])
            {
                case 12:
                    lit = (lit | data[2]) & ~data[3];
                    break;
                case 20:
                    flashing = (flashing & ~data[2]) | data[3];
                    break;
                default:
                    return false;
            }

            if (State != before)
            {
                Console.WriteLine($"USB lamp: {State}");
            }
        }

        return true;
    }

    /// <summary>Report 104 is the status: family, security code, version, date, serial, chip.</summary>
    public override bool ReadFeatureData(out byte[] data, byte reportId = 0)
    {
        data = new byte[16];
        if (!open || reportId != 104)
        {
            return false;
        }

        data[0] = 2;
        data[4] = 10;
        data[5] = 14;
        data[6] = 12;
        data[7] = 26;
        BitConverter.GetBytes(20261214u).CopyTo(data, 8);
        return true;
    }

    public override bool ReadManufacturer(out byte[] data)
    {
        data = System.Text.Encoding.UTF8.GetBytes("Delcom Products Inc.");
        return open;
    }

    public override bool ReadProduct(out byte[] data)
    {
        data = System.Text.Encoding.UTF8.GetBytes("USB IO Controller");
        return open;
    }
}
