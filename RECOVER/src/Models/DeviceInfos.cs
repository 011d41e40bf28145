using System.Collections.Generic;

namespace RECOVER.Models
{
    /// <summary> DeviceInfos class </summary>
    public class DeviceInfos
    {
        #region Overloading Methods Variables
        /// <summary> DeviceInfos Device name bool </summary>
        public bool BoolDeviceName;
        /// <summary> DeviceInfos Device errors bool </summary>
        public bool BoolDeviceErrors;
        /// <summary> DeviceInfos Manufacturer bool </summary>
        public bool BoolManufacturer;
        /// <summary> DeviceInfos Product bool </summary>
        public bool BoolProduct;
        /// <summary> DeviceInfos Bootloader mode bool </summary>
        public bool BootloaderMode;
        /// <summary> DeviceInfos Custom serial number bytes </summary>
        public byte[] ByteCustomSerialNumber;
        /// <summary> DeviceInfos Devicename </summary>
        public byte[] ByteDeviceName;
        /// <summary> DeviceInfos Device errors </summary>
        public byte[] ByteDeviceErrors;
        /// <summary> DeviceInfos Manufacturer bytes </summary>
        public byte[] ByteManufacturer;
        /// <summary> DeviceInfos Product bytes </summary>
        public byte[] ByteProduct;
        /// <summary> DeviceInfos Serialnumber </summary>
        public byte[] ByteSerialNumber;
        /// <summary> DeviceInfos device mode </summary>
        public string DeviceMode;
        /// <summary> DeviceInfos temp device errors </summary>
        public List<DeviceErrors> TempDeviceErrors;
        #endregion

        #region Properties
        /// <summary> DeviceInfos Serialnumber bool </summary>
        public bool BoolSerialNumber = true;
        /// <summary> DeviceInfos Custom serial number string </summary>
        public string StringCustomSerialNumber;
        /// <summary> DeviceInfos Devicename </summary>
        public string StringDeviceName;
        /// <summary> DeviceInfos Device path </summary>
        public string StringDevicePath;
        /// <summary> DeviceInfos Firmware version </summary>
        public string StringFirmwareVersion;
        /// <summary> DeviceInfos Hardware version </summary>
        public string StringHardwareVersion;
        /// <summary> DeviceInfos Manufacturer </summary>
        public string StringManufacturer;
        /// <summary> DeviceInfos Product </summary>
        public string StringProduct;
        /// <summary> DeviceInfos Serialnumber </summary>
        public string StringSerialNumber;
        /// <summary> DeviceInfos Battery status path </summary>
        public string StringBatteryStatusPath;
        #endregion
    }
}
