using System.Collections.Generic;

namespace RECOVER.Models
{
    /// <summary> One device of the device list, as FindDevices read it </summary>
    public class Devices
    {
        public string DevicePath { get; set; }
        public string DeviceName { get; set; }
        public string SerialNumber { get; set; }
        /// <summary> Invariant "major.minor", "" when unknown </summary>
        public string FirmwareVersionId { get; set; }
        public string HardwareVersion { get; set; }
        public string DeviceMode { get; set; }
        public bool BootloaderMode { get; set; }
        public List<DeviceErrors> ErrorFromSelectedDevice { get; set; } = new List<DeviceErrors>();
    }

    /// <summary> One error the device reported </summary>
    public class DeviceErrors
    {
        public int ErrorNumber { get; set; }
        public string ErrorCode { get; set; }
    }
}
