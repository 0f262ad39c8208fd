/*
 * Finds lamps among all HID devices and switches their lights by writing four-byte feature
 * reports. GetDevicesAsync opens every HID device and keeps those with the expected IDs whose
 * status report can be read, storing the parsed fields together with the HidDevice. TurnOnAsync
 * clears all three lights through TurnOffAllAsync, maps the colour to a pin through GetLEDPins,
 * and calls ControlLedAsync, which sends two commands. Each write opens and closes the device
 * itself, and write errors are caught and returned as false.
 */
using Application.Constants.Shared;
using HidLibrary;
using System.Runtime.InteropServices;

namespace Infrastructure.UsbLampController.Delcom
{
    public class DelcomDeviceManager
    {
        private const ushort DELCOM_VENDOR_ID = 0x0FC9; // 4037
        private const ushort DELCOM_PRODUCT_ID = 0xB080; // 45184

        /// <summary>
        /// Pin of the last colour lit successfully, or 0 after a complete turn-off; it is kept per
        /// manager, not per device.
        /// </summary>
        private byte CurrentColor = 0;

        /// <summary>
        /// Sequential layout with Pack = 1 keeps the fields adjacent with no padding, so the
        /// marshalled report is exactly four bytes in field order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct HidTxPacketStruct
        {
            public byte MajorCmd; // Always byte 0
            public byte MinorCmd; // Always byte 1
            public byte LSBData; // Always byte 2
            public byte MSBData; // Always byte 3
        };

        /// <summary>
        /// Copies the struct through an unmanaged buffer to get its raw bytes; the buffer is freed
        /// in finally even if marshalling throws.
        /// </summary>
        private static byte[] StructureToByteArray(HidTxPacketStruct txCmd)
        {
            int size = Marshal.SizeOf(txCmd);
            byte[] arr = new byte[size];
            IntPtr ptr = Marshal.AllocHGlobal(size);

            try
            {
                Marshal.StructureToPtr(txCmd, ptr, true);
                Marshal.Copy(ptr, arr, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }

            return arr;
        }

        private static byte GetPinFromColor(DelcomDevice delcomDevice, DelcomColors color)
        {
            // Rebuilt on every call from the device's pins; Off maps to 0, and a value outside
            // these four keys makes the indexer throw KeyNotFoundException.
            var colorDict = new Dictionary<DelcomColors, byte>
            {
                { DelcomColors.Green, delcomDevice.GetLEDPins().Item1 },
                { DelcomColors.Yellow, delcomDevice.GetLEDPins().Item2 },
                { DelcomColors.Red, delcomDevice.GetLEDPins().Item3 },
                { DelcomColors.Off, 0 }
            };

            return colorDict[color];
        }

        public static DelcomColors GetColor(int color)
        {
            // Casts only values that name a defined member, so an undefined integer throws
            // ArgumentException instead of becoming an unnamed enum value.
            if (Enum.IsDefined(typeof(DelcomColors), color))
            {
                return (DelcomColors)color;
            }

            throw new ArgumentException("Invalid color value", nameof(color));
        }

        public async Task<bool> TurnOnAsync(DelcomDevice delcomDevice, DelcomColors color, bool flash = false)
        {
            ArgumentNullException.ThrowIfNull(delcomDevice, nameof(delcomDevice));
            ArgumentNullException.ThrowIfNull(delcomDevice.HidDevice, nameof(delcomDevice.HidDevice));

            // Clearing first leaves only the requested colour lit; the clear's result is not
            // checked, so a failed clear does not stop the turn-on.
            await TurnOffAllAsync(delcomDevice);

            var colorPin = GetPinFromColor(delcomDevice, color);

            var lampCommandResult = await ControlLedAsync(delcomDevice, colorPin, true, flash).ConfigureAwait(false);

            if (lampCommandResult)
            {
                CurrentColor = colorPin;
            }

            return lampCommandResult;
        }

        public async Task<bool> TurnOffAsync(DelcomDevice delcomDevice)
        {
            return await TurnOffAllAsync(delcomDevice).ConfigureAwait(false);
        }

        private async Task<bool> TurnOffAllAsync(DelcomDevice delcomDevice)
        {
            ArgumentNullException.ThrowIfNull(delcomDevice, nameof(delcomDevice));
            ArgumentNullException.ThrowIfNull(delcomDevice.HidDevice, nameof(delcomDevice.HidDevice));

            // All three writes are attempted even if an earlier one fails, since each result is
            // stored before they are combined; CurrentColor is reset only when all three succeed.
            bool resultGreen = await ControlLedAsync(delcomDevice, GetPinFromColor(delcomDevice, DelcomColors.Green), false, false).ConfigureAwait(false);
            bool resultRed = await ControlLedAsync(delcomDevice, GetPinFromColor(delcomDevice, DelcomColors.Red), false, false).ConfigureAwait(false);
            bool resultYellow = await ControlLedAsync(delcomDevice, GetPinFromColor(delcomDevice, DelcomColors.Yellow), false, false).ConfigureAwait(false);

            if (resultGreen && resultRed && resultYellow)
            {
                CurrentColor = 0;
                return true;
            }

            return false;
        }

        private static async Task<bool> ControlLedAsync(DelcomDevice delcomDevice, byte colorPin, bool turnOn, bool flash = false)
        {
            // First command, minor code 20: the pin goes in the low data byte for steady light and
            // in the high byte for flashing. For example, pin 4 with flash gives the bytes 101,
            // 20, 0, 4.
            var txCmd = new HidTxPacketStruct
            {
                MajorCmd = 101,
                MinorCmd = 20,
                LSBData = (byte)(flash ? 0 : colorPin),
                MSBData = (byte)(flash ? colorPin : 0)
            };

            await SendCommandAsync(delcomDevice, txCmd);

            // Second command, minor code 12: the pin goes in the low byte to switch on and in the
            // high byte to switch off, so pin 4 on gives 101, 12, 4, 0. Only this write's result
            // is returned.
            txCmd.MinorCmd = 12;
            txCmd.LSBData = (byte)(turnOn ? colorPin : 0);
            txCmd.MSBData = (byte)(turnOn ? 0 : colorPin);

            return await SendCommandAsync(delcomDevice, txCmd).ConfigureAwait(false);
        }

        private static async Task<bool> SendCommandAsync(DelcomDevice delcomDevice, HidTxPacketStruct txCmd)
        {
            ArgumentNullException.ThrowIfNull(delcomDevice, nameof(delcomDevice));
            ArgumentNullException.ThrowIfNull(delcomDevice.HidDevice, nameof(delcomDevice.HidDevice));

            try
            {

                byte[] command = StructureToByteArray(txCmd);

                // The device is opened and closed around every write. A thrown write closes it
                // in the catch and is reported as false.
                delcomDevice.HidDevice.OpenDevice();
                // The blocking feature write runs on the thread pool so that the caller's thread
                // is not held.
                bool result = await Task.Run(() => delcomDevice.HidDevice.WriteFeatureData(command)).ConfigureAwait(false);
                delcomDevice.HidDevice.CloseDevice();

                return result;
            }
            catch (Exception ex)
            {
                delcomDevice.HidDevice.CloseDevice();
                Console.WriteLine(ex);
                return false;
            }
        }

        /// <summary>
        /// For each colour: steady on, off, flashing on, off, each followed by delayMs. Three
        /// colours give twelve delays, so a delayMs of 500 takes about six seconds plus write time.
        /// Results are ignored.
        /// </summary>
        public async Task PerformLedTestAsync(DelcomDevice delcomDevice, int delayMs)
        {
            ArgumentNullException.ThrowIfNull(delcomDevice, nameof(delcomDevice));
            ArgumentNullException.ThrowIfNull(delcomDevice.HidDevice, nameof(delcomDevice.HidDevice));

            var colors = new[] { DelcomColors.Green, DelcomColors.Yellow, DelcomColors.Red };
            foreach (var color in colors)
            {
                await TurnOnAsync(delcomDevice, color, false).ConfigureAwait(false);
                await Task.Delay(delayMs).ConfigureAwait(false);

                await TurnOffAsync(delcomDevice).ConfigureAwait(false);
                await Task.Delay(delayMs).ConfigureAwait(false);

                await TurnOnAsync(delcomDevice, color, true).ConfigureAwait(false);
                await Task.Delay(delayMs).ConfigureAwait(false);

                await TurnOffAsync(delcomDevice).ConfigureAwait(false);
                await Task.Delay(delayMs).ConfigureAwait(false);
            }
        }

        public async Task<DelcomDevice?> GetFirstAvailableDeviceAsync()
        {
            IEnumerable<DelcomDevice>? devices = await GetDevicesAsync().ConfigureAwait(false);
            // First match in enumeration order, or null when none was found.
            return devices?.FirstOrDefault();
        }

        public async Task<IEnumerable<DelcomDevice>> GetDevicesAsync()
        {
            List<HidDevice> hidDevices = await Task.Run(() => HidDevices.Enumerate().ToList()).ConfigureAwait(false);
            var delcomDevices = new List<DelcomDevice>();

            foreach (var device in hidDevices)
            {
                try
                {
                    // Every HID device is opened, not only matching ones, so access failures on
                    // unrelated devices land in the catch and that device is skipped.
                    await Task.Run(() => device.OpenDevice()).ConfigureAwait(false);

                    if (device.Attributes.VendorId == DELCOM_VENDOR_ID && device.Attributes.ProductId == DELCOM_PRODUCT_ID)
                    {
                        var delcomDevice = new DelcomDevice
                        {
                            Description = device.Description,
                            DevicePath = device.DevicePath,
                            VendorId = DELCOM_VENDOR_ID,
                            ProductId = DELCOM_PRODUCT_ID
                        };

                        // Read device information
                        if (device.ReadManufacturer(out byte[] manufacturerBytes))
                            delcomDevice.Manufacturer = System.Text.Encoding.UTF8.GetString(manufacturerBytes);

                        if (device.ReadProduct(out byte[] productBytes))
                            delcomDevice.Product = System.Text.Encoding.UTF8.GetString(productBytes);

                        // Read device status
                        byte[] reportBuffer = new byte[8];
                        reportBuffer[0] = 104;
                        // A device is kept only when reading feature report 104 succeeds.
                        // Multi-byte fields are read in machine byte order, and a report shorter
                        // than 13 bytes throws, which the catch treats as an inaccessible device.
                        if (device.ReadFeatureData(out byte[] data, reportBuffer[0]))
                        {
                            delcomDevice.FamilyCode = BitConverter.ToUInt16(data, 0);
                            delcomDevice.SecurityNumber = BitConverter.ToUInt16(data, 2);
                            delcomDevice.Version = data[4];
                            delcomDevice.Date = data[5];
                            delcomDevice.Month = data[6];
                            delcomDevice.Year = data[7];
                            delcomDevice.SerialNumber = BitConverter.ToUInt32(data, 8);
                            delcomDevice.ChipType = data[12];
                            // Stored while still open and closed just below; SendCommandAsync
                            // reopens it for each write.
                            delcomDevice.HidDevice = device;
                            delcomDevices.Add(delcomDevice);
                        }
                    }

                    // A device that throws before this line is closed in the catch.
                    await Task.Run(() => device.CloseDevice()).ConfigureAwait(false);
                }
                catch (Exception) 
                {
                    // Ignore devices that cannot be accessed
                    device.CloseDevice();
                }
            }

            return delcomDevices;
        }
    }
}
