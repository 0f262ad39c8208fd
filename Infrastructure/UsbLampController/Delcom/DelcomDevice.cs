/*
 * Holds what enumeration learned about one lamp, including the HidDevice used for writes, and
 * derives LED pin values and a production date from the raw status fields.
 */
using HidLibrary;

namespace Infrastructure.UsbLampController.Delcom
{
    public class DelcomDevice
    {
        public string? Description { get; set; }

        public string? DevicePath { get; set; }

        public string? Manufacturer { get; set; }

        public string? Product { get; set; }

        public ushort? VendorId { get; set; }

        public ushort? ProductId { get; set; }

        public uint? FamilyCode { get; set; }

        public uint? SecurityNumber { get; set; }

        public uint? Version { get; set; }

        public uint? Date { get; set; }

        public uint? Month { get; set; }

        public uint? Year { get; set; }

        public uint? SerialNumber { get; set; }

        public uint? ChipType { get; set; }

        public HidDevice? HidDevice { get; set; }

        /// <summary>
        /// Yields (16, 32, 64) only when ChipType is 0x1E and FamilyCode is neither 2 nor 3; every
        /// other case gives (1, 2, 4), including a null ChipType.
        /// </summary>
        public (byte, byte, byte) GetLEDPins()
        {
            (int green, int yellow, int red) = (ChipType is not 0x001E) || (FamilyCode is 0x02 or 0x03) ? (1, 2, 4) : (16, 32, 64);

            return ((byte)green, (byte)yellow, (byte)red);
        }

        public DateTime? GetProductionDate()
        {
            // Year is treated as an offset from 2000; a missing part gives null, and an
            // out-of-range month or day makes the DateTime constructor throw.
            return Date != null && Month != null && Year != null ? new DateTime((int)(Year + 2000), (int)Month, (int)Date) : null;
        }
    }
}
