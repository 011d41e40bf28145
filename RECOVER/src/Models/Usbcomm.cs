using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using HidSharp;
using RECOVER.Infrastructure;
using RECOVER.ViewModels;

namespace RECOVER.Models
{
    /// <summary>
    /// The USB HID layer: finds the devices and talks to them in 64-byte reports (after the report
    /// id) whose first four bytes are instance, address, sub address and command; the other 60 are
    /// the data. The device answers each request with one report that repeats those four bytes:
    /// data that was read from byte 4 on, or Ack at byte 4 for a write. The device is opened for
    /// each call, since calls come from the UI thread, workers and the WMI thread.
    /// </summary>
    public class Usbcomm
    {
        /// <summary> A HID device is one of ours when its product name starts with this </summary>
        public const string ProductNamePrefix = "RECOVER";

        public const byte InstanceWrite = 0x11;
        public const byte InstanceRead = 0x12;
        public const byte AddressGeneral = 0x10;
        public const byte SubAddressInfo = 0x11;
        public const byte SubAddressSystem = 0x12;
        public const byte SubAddressName = 0x13;
        public const byte SubAddressRtc = 0x14;
        public const byte SubAddressDali = 0x15;
        public const byte SubAddressFirmware = 0x16;
        public const byte SubAddressConfiguration = 0x17;
        /// <summary> System: the reset (GlobalUsb.ResetCommand) also leaves the bootloader </summary>
        public const byte CommandEnterBootloader = 0x15;
        /// <summary> RTC: time and date; rows 1 to 6 are the daylight-saving table </summary>
        public const byte CommandTimeAndDate = 0x00;
        public const byte CommandCommission = 0x01;
        /// <summary> Firmware and configuration transfers: start (length), block (index, data), end (checksum) </summary>
        public const byte CommandTransferStart = 0x01;
        public const byte CommandTransferBlock = 0x02;
        public const byte CommandTransferEnd = 0x03;
        public const byte Ack = 0x01;
        public const int ReportLength = 64;
        public const int DataLength = 60;
        /// <summary> Data bytes of a transfer block, after its two-byte index </summary>
        public const int BlockLength = 56;

        private static DeviceList _usbDeviceList;
        private int _reportProgress;
        private List<Devices> _devices = new List<Devices>();

        /// <summary> Where devices are looked for; DeviceList.Local unless set </summary>
        public static DeviceList UsbDeviceList
        {
            get { return _usbDeviceList ?? (_usbDeviceList = DeviceList.Local); }
            set { _usbDeviceList = value; }
        }

        public event EventHandler UpdateReportProgress;

        /// <summary> The sender is the Language.resx key of the status </summary>
        public event EventHandler UpdateReportProgressString;

        public int ReportProgress
        {
            get { return _reportProgress; }
            private set
            {
                _reportProgress = value;
                UpdateReportProgress?.Invoke(this, EventArgs.Empty);
            }
        }

        public IEnumerable<Devices> Devices => _devices;

        public void FindDevices()
        {
            Status("ProgressSearchingDevices", 0);
            var found = new List<Devices>();
            foreach (var device in UsbDeviceList.GetHidDevices())
            {
                string product;
                try { product = device.GetProductName(); }
                catch (Exception) { continue; }
                if (product == null || !product.StartsWith(ProductNamePrefix)) continue;

                var infos = new DeviceInfos
                {
                    StringDevicePath = device.DevicePath,
                    TempDeviceErrors = new List<DeviceErrors>()
                };
                try
                {
                    infos.StringSerialNumber = device.GetSerialNumber();
                }
                catch (Exception)
                {
                    infos.BoolSerialNumber = false;
                }
                Session(device.DevicePath, stream => ReadInfos(stream, infos));
                found.Add(new Devices
                {
                    DevicePath = infos.StringDevicePath,
                    DeviceName = infos.StringDeviceName,
                    SerialNumber = infos.StringSerialNumber,
                    FirmwareVersionId = infos.StringFirmwareVersion ?? "",
                    HardwareVersion = infos.StringHardwareVersion,
                    DeviceMode = infos.DeviceMode,
                    BootloaderMode = infos.BootloaderMode,
                    ErrorFromSelectedDevice = infos.TempDeviceErrors
                });
            }
            _devices = found;
            Status("ProgressDone", 100);
        }

        /// <summary> Info answer: firmware major, minor, hardware major, minor, bootloader flag,
        /// error count and the error codes </summary>
        private bool ReadInfos(HidStream stream, DeviceInfos infos)
        {
            var info = Request(stream, InstanceRead, SubAddressInfo, 0, null);
            if (info == null) return false;
            infos.StringFirmwareVersion = info[0] + "." + info[1];
            infos.StringHardwareVersion = info[2] + "." + info[3];
            infos.BootloaderMode = info[4] != 0;
            infos.DeviceMode = infos.BootloaderMode ? "Bootloader" : "Application";
            infos.ByteDeviceErrors = info.Skip(6).Take(Math.Min((int)info[5], 34)).ToArray();
            infos.BoolDeviceErrors = infos.ByteDeviceErrors.Length > 0;
            infos.TempDeviceErrors = infos.ByteDeviceErrors
                .Select((code, i) => new DeviceErrors { ErrorNumber = i + 1, ErrorCode = "0x" + code.ToString("X2") })
                .ToList();
            if (infos.BootloaderMode) return true;
            infos.ByteDeviceName = Request(stream, InstanceRead, SubAddressName, 0, null);
            infos.BoolDeviceName = infos.ByteDeviceName != null;
            infos.StringDeviceName = infos.BoolDeviceName ? Text(infos.ByteDeviceName) : "";
            return true;
        }

        public bool RenameDevice(string path, string name)
        {
            var data = Encoding.UTF8.GetBytes(name);
            Status("ProgressRenamingDevice", 0);
            return Done(Session(path, stream => Request(stream, InstanceWrite, SubAddressName, 0, data) != null));
        }

        /// <summary>
        /// Write: td = {yy, M, d, H, m, s, weekday} and dst = six rows of 60 years (2000-2059): start
        /// month, end month, start day, end day, start hour, end hour. Read: readTd = {yy, M, d, H, m, s}
        /// and readDst, the table as the device holds it.
        /// </summary>
        public bool GetTimeAndDate(UsbInstanceRecoverMaster instance, string path, string[] td, int[][] dst,
            out string[] readTd, out int[][] readDst)
        {
            string[] timeAndDate = null;
            int[][] table = null;
            bool success;
            if (instance == UsbInstanceRecoverMaster.Write)
            {
                Status("ProgressWritingTimeAndDate", 0);
                success = Session(path, stream =>
                {
                    var fields = td.Select(f => (byte)Convert.ToInt32(f)).ToArray();
                    if (Request(stream, InstanceWrite, SubAddressRtc, CommandTimeAndDate, fields) == null) return false;
                    for (var row = 0; row < dst.Length; row++)
                    {
                        if (Request(stream, InstanceWrite, SubAddressRtc, (byte)(row + 1), dst[row].Select(v => (byte)v).ToArray()) == null)
                            return false;
                        ReportProgress = (row + 1) * 100 / dst.Length;
                    }
                    return true;
                });
            }
            else
            {
                Status("ProgressReadingTimeAndDate", 0);
                success = Session(path, stream =>
                {
                    var answer = Request(stream, InstanceRead, SubAddressRtc, CommandTimeAndDate, null);
                    if (answer == null) return false;
                    timeAndDate = answer.Take(6).Select(b => b.ToString()).ToArray();
                    table = new int[6][];
                    for (var row = 0; row < 6; row++)
                    {
                        var values = Request(stream, InstanceRead, SubAddressRtc, (byte)(row + 1), null);
                        if (values == null) return false;
                        table[row] = values.Select(b => (int)b).ToArray();
                        ReportProgress = (row + 1) * 100 / 6;
                    }
                    return true;
                });
            }
            readTd = success ? timeAndDate : null;
            readDst = success ? table : null;
            return Done(success);
        }

        public bool SetDeviceFactorySettings(string path)
        {
            Status("ProgressFactorySettings", 0);
            return Done(Session(path, stream => Send(stream, GlobalUsb.FactoryReset, GlobalUsb.Empty60BytesFf) != null));
        }

        /// <summary> Assigns the luminaires waiting for commissioning to group 1 to 6 </summary>
        public bool SendCommissionCommand(int group, string path)
        {
            Status("ProgressPairing", 0);
            return Done(Session(path, stream => Request(stream, InstanceWrite, SubAddressDali, CommandCommission, new[] { (byte)group }) != null));
        }

        /// <summary> Write: sends the 64 bytes. Read: sends them and returns the answer, null when none </summary>
        public bool SendCustomMessage(string path, byte[] message, UsbInstanceRecoverMaster instance, out byte[] received)
        {
            byte[] answer = null;
            Status("ProgressSendingCommand", 0);
            var success = Session(path, stream =>
            {
                WriteReport(stream, message);
                if (instance == UsbInstanceRecoverMaster.Read) answer = ReadReport(stream);
                return true;
            });
            received = answer;
            return Done(success);
        }

        public bool ExitBootloadeMode(string path)
        {
            Status("ProgressLeavingBootloader", 0);
            return Done(Session(path, stream => Send(stream, GlobalUsb.ResetCommand, null) != null));
        }

        /// <summary>
        /// Backs the configuration up first when asked, enters the bootloader when the device is not
        /// in it, sends the .bin in blocks and leaves the bootloader.
        /// </summary>
        public bool UpgradeFirmware(string path, string fw, string binPath, bool backup, string fwVersion)
        {
            if (!File.Exists(binPath)) return false;
            var image = File.ReadAllBytes(binPath);
            if (backup)
            {
                // A device that holds no configuration (new, or after factory settings) has nothing to back up.
                var records = ReadRecords(path);
                if (records == null || records.Length > 0 && !BackupConfiguration(records)) return false;
            }
            Status("ProgressUpgradingFirmware", 0);
            var success = Session(path, stream =>
            {
                var info = Request(stream, InstanceRead, SubAddressInfo, 0, null);
                if (info == null) return false;
                if (info[4] == 0 && Request(stream, InstanceWrite, SubAddressSystem, CommandEnterBootloader, null) == null)
                    return false;
                return SendBlocks(stream, SubAddressFirmware, image)
                       && Send(stream, GlobalUsb.ResetCommand, null) != null;
            });
            return Done(success);
        }

        /// <summary> Saves the device's configuration beside the others, named after the date; the
        /// file is made through the configuration view models, on the UI thread </summary>
        private bool BackupConfiguration(byte[] records)
        {
            return Application.Current.Dispatcher.Invoke(() => new ConfigurationWindowViewModel().SaveDeviceConfiguration(
                DeviceConfiguration.FromRecords(records), GlobalVars.ConfigurationSourcePath, "Backup " + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss")));
        }

        /// <summary> Reads the configuration the device holds into folder + fileName + ".zalbedor";
        /// runs on the UI thread, where the configuration view models live </summary>
        public bool ReadDataFromUsbDevice(string path, string folder, string fileName, string fw)
        {
            var configuration = ReadConfiguration(path);
            return configuration != null && new ConfigurationWindowViewModel().SaveDeviceConfiguration(configuration, folder, fileName);
        }

        /// <summary> Sends the configuration file folder + fileName to the device, read as the
        /// editor reads it; runs on the UI thread </summary>
        public bool WriteDataToUsbDevice(string path, string fw, string folder, string fileName)
        {
            if (!File.Exists(folder + fileName)) return false;
            var editor = new ConfigurationWindowViewModel { ConfigurationProfilePath = folder, ConfigurationProfileName = fileName };
            editor.Load();
            return WriteConfiguration(path, editor.ToDeviceConfiguration());
        }

        /// <summary> Sends the records of the configuration </summary>
        public bool WriteConfiguration(string path, DeviceConfiguration configuration)
        {
            var records = configuration.ToRecords();
            Status("ProgressWritingConfiguration", 0);
            return Done(Session(path, stream => SendBlocks(stream, SubAddressConfiguration, records)));
        }

        /// <summary> The configuration the device holds; null when it holds none or can't be read </summary>
        public DeviceConfiguration ReadConfiguration(string path)
        {
            var records = ReadRecords(path);
            return records != null && records.Length > 0 ? DeviceConfiguration.FromRecords(records) : null;
        }

        /// <summary> The records the device holds, none when it holds no configuration; null when
        /// they can't be read </summary>
        private byte[] ReadRecords(string path)
        {
            Status("ProgressReadingConfiguration", 0);
            byte[] records = null;
            return Done(Session(path, stream => (records = ReceiveBlocks(stream, SubAddressConfiguration)) != null)) ? records : null;
        }

        private bool SendBlocks(HidStream stream, byte subAddress, byte[] content)
        {
            if (Request(stream, InstanceWrite, subAddress, CommandTransferStart, BitConverter.GetBytes(content.Length)) == null)
                return false;
            var blocks = (content.Length + BlockLength - 1) / BlockLength;
            for (var i = 0; i < blocks; i++)
            {
                var data = new byte[2 + BlockLength];
                data[0] = (byte)i;
                data[1] = (byte)(i >> 8);
                Array.Copy(content, i * BlockLength, data, 2, Math.Min(BlockLength, content.Length - i * BlockLength));
                if (Request(stream, InstanceWrite, subAddress, CommandTransferBlock, data) == null) return false;
                ReportProgress = (i + 1) * 100 / blocks;
            }
            return Request(stream, InstanceWrite, subAddress, CommandTransferEnd, BitConverter.GetBytes(Checksum(content))) != null;
        }

        private byte[] ReceiveBlocks(HidStream stream, byte subAddress)
        {
            var start = Request(stream, InstanceRead, subAddress, CommandTransferStart, null);
            if (start == null) return null;
            var content = new byte[BitConverter.ToInt32(start, 0)];
            var blocks = (content.Length + BlockLength - 1) / BlockLength;
            for (var i = 0; i < blocks; i++)
            {
                var block = Request(stream, InstanceRead, subAddress, CommandTransferBlock, new[] { (byte)i, (byte)(i >> 8) });
                if (block == null || block[0] != (byte)i || block[1] != (byte)(i >> 8)) return null;
                Array.Copy(block, 2, content, i * BlockLength, Math.Min(BlockLength, content.Length - i * BlockLength));
                ReportProgress = (i + 1) * 100 / blocks;
            }
            var end = Request(stream, InstanceRead, subAddress, CommandTransferEnd, null);
            return end != null && BitConverter.ToUInt32(end, 0) == Checksum(content) ? content : null;
        }

        /// <summary> Sum of the bytes, the check of a transfer </summary>
        public static uint Checksum(byte[] content)
        {
            return content.Aggregate(0u, (sum, b) => sum + b);
        }

        /// <summary> Sends a request and returns the 60 data bytes of its answer; null when the
        /// answer is missing, does not repeat the request or does not acknowledge a write </summary>
        private static byte[] Request(HidStream stream, byte instance, byte subAddress, byte command, byte[] data)
        {
            return Send(stream, new[] { instance, AddressGeneral, subAddress, command }, data);
        }

        private static byte[] Send(HidStream stream, byte[] header, byte[] data)
        {
            var message = new byte[ReportLength];
            Array.Copy(header, message, 4);
            if (data != null) Array.Copy(data, 0, message, 4, Math.Min(data.Length, DataLength));
            WriteReport(stream, message);
            var answer = ReadReport(stream);
            if (answer == null || !answer.Take(4).SequenceEqual(header.Take(4))) return null;
            if (header[0] == InstanceWrite && answer[4] != Ack) return null;
            return answer.Skip(4).ToArray();
        }

        private static void WriteReport(HidStream stream, byte[] message)
        {
            var report = new byte[ReportLength + 1];
            Array.Copy(message, 0, report, 1, Math.Min(message.Length, ReportLength));
            stream.Write(report);
        }

        private static byte[] ReadReport(HidStream stream)
        {
            try
            {
                var report = stream.Read();
                return report.Length > ReportLength ? report.Skip(1).Take(ReportLength).ToArray() : null;
            }
            catch (TimeoutException)
            {
                return null;
            }
            catch (IOException)
            {
                return null;
            }
        }

        /// <summary> Opens the device at path, runs the job and closes it; false when the device is
        /// gone, can't be opened or the job fails </summary>
        private static bool Session(string path, Func<HidStream, bool> job)
        {
            var device = UsbDeviceList.GetHidDevices().FirstOrDefault(d => d.DevicePath == path);
            if (device == null || !device.TryOpen(out HidStream stream)) return false;
            using (stream)
            {
                stream.ReadTimeout = 3000;
                stream.WriteTimeout = 3000;
                return job(stream);
            }
        }

        private static string Text(byte[] bytes)
        {
            return Encoding.UTF8.GetString(bytes).TrimEnd('\0');
        }

        private void Status(string key, int progress)
        {
            UpdateReportProgressString?.Invoke(key, EventArgs.Empty);
            ReportProgress = progress;
        }

        private bool Done(bool success)
        {
            Status(success ? "ProgressDone" : "ProgressFailed", success ? 100 : 0);
            return success;
        }
    }
}
