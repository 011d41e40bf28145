// Stand-in for the hardware: the wall-mounted lighting controller on USB HID. Subclasses of
// HidSharp's DeviceList, HidDevice and HidStream that keep the device's state in memory and answer
// each report as the device does (see Usbcomm): the request's four header bytes come back, then the
// data read or an acknowledgement. A firmware image carries its version in its first two bytes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using HidSharp;

namespace DeviceStandIn
{
    /// <summary> The devices that are plugged in </summary>
    public class StandInDeviceList : DeviceList
    {
        public List<HidDevice> Devices { get; } = new List<HidDevice>();

        /// <summary>
        /// Gives only the devices added to Devices, where HidSharp's local device list enumerates
        /// the HID devices attached to the system.
        /// </summary>
        public override IEnumerable<Device> GetAllDevices()
        {
            return Devices.ToList();
        }

        /// <summary>
        /// Fixed to false here; HidSharp uses this property to report whether the system is still
        /// installing drivers.
        /// </summary>
        public override bool AreDriversBeingInstalled => false;
    }

    /// <summary> One controller and what it keeps </summary>
    public class StandInDevice : HidDevice
    {
        private const byte Write = 0x11, Read = 0x12, Ack = 0x01;
        private readonly Stopwatch _clockRuns = Stopwatch.StartNew();
        private DateTime _clockSetTo = new DateTime(2000, 1, 1);
        private byte[] _transfer;

        public StandInDevice(string path, string productName)
        {
            DevicePath = path;
            ProductName = productName;
        }

        public override string DevicePath { get; }
        public string ProductName { get; set; }
        public string Name { get; set; } = "";
        public byte[] FirmwareVersion { get; set; } = { 3, 0 };
        public byte[] HardwareVersion { get; set; } = { 1, 0 };
        public bool BootloaderMode { get; set; }
        public List<byte> Errors { get; } = new List<byte>();
        public int[][] DaylightSavingTable { get; private set; } = EmptyTable();
        public byte Weekday { get; private set; }
        /// <summary> The configuration records by kind, index and field (see Usbcomm's configuration image) </summary>
        public SortedDictionary<int, byte[]> Records { get; } = new SortedDictionary<int, byte[]>();
        public List<int> CommissionedGroups { get; } = new List<int>();
        /// <summary> When false the device takes reports but never answers </summary>
        public bool Answering { get; set; } = true;

        /// <summary> The clock, running from the time it was set </summary>
        public DateTime Clock => _clockSetTo + _clockRuns.Elapsed;

        public override string GetFileSystemName() => DevicePath;
        public override string GetManufacturer(GetStringFlags flags) => "ZALBEDOR";
        public override string GetProductName(GetStringFlags flags) => ProductName;
        public override string GetSerialNumber(GetStringFlags flags) => "SN-" + DevicePath;
        public override int GetMaxInputReportLength() => 65;
        public override int GetMaxOutputReportLength() => 65;
        public override int GetMaxFeatureReportLength() => 0;
        public override int ProductID => 1;
        public override int VendorID => 1;
        public override int ReleaseNumberBcd => 0x0100;

        protected override DeviceStream OpenDeviceDirectly(OpenConfiguration openConfig)
        {
            return new StandInStream(this);
        }

        protected override DeviceStream OpenDeviceAndRestrictAccess(OpenConfiguration openConfig)
        {
            return OpenDeviceDirectly(openConfig);
        }

        private static int[][] EmptyTable()
        {
            return Enumerable.Range(0, 6).Select(_ => new int[60]).ToArray();
        }

        /// <summary> The answer to a 64-byte report; null when the device gives none </summary>
        public byte[] Answer(byte[] message)
        {
            if (!Answering) return null;
            var answer = new byte[64];
            Array.Copy(message, answer, 4);
            var data = message.Skip(4).ToArray();
            var result = message[1] == 0x10 ? Handle(message[0], message[2], message[3], data) : null;
            if (result == null) return null;
            Array.Copy(result, 0, answer, 4, Math.Min(result.Length, 60));
            return answer;
        }

        private byte[] Handle(byte instance, byte subAddress, byte command, byte[] data)
        {
            var ack = new[] { Ack };
            if (instance == Read && subAddress == 0x11) return Infos();
            if (instance == Write && subAddress == 0x12)
            {
                switch (command)
                {
                    case 0x13: BootloaderMode = false; return ack;
                    case 0x14:
                        if (BootloaderMode || data.Any(b => b != 0xFF)) return null;
                        Name = "";
                        DaylightSavingTable = EmptyTable();
                        Records.Clear();
                        CommissionedGroups.Clear();
                        Errors.Clear();
                        return ack;
                    case 0x15: BootloaderMode = true; return ack;
                }
                return null;
            }
            if (subAddress == 0x16) return BootloaderMode && instance == Write ? Firmware(command, data) : null;
            if (BootloaderMode) return null;
            switch (subAddress)
            {
                case 0x13:
                    if (instance == Read) return Encoding.UTF8.GetBytes(Name);
                    Name = Encoding.UTF8.GetString(data).TrimEnd('\0');
                    return ack;
                case 0x14:
                    return Rtc(instance, command, data);
                case 0x15:
                    if (instance != Write || command != 0x01 || data[0] < 1 || data[0] > 6) return null;
                    if (!CommissionedGroups.Contains(data[0])) CommissionedGroups.Add(data[0]);
                    return ack;
                case 0x17:
                    return ConfigurationTransfer(instance, command, data);
            }
            return null;
        }

        private byte[] Infos()
        {
            var info = new byte[60];
            info[0] = FirmwareVersion[0];
            info[1] = FirmwareVersion[1];
            info[2] = HardwareVersion[0];
            info[3] = HardwareVersion[1];
            info[4] = (byte)(BootloaderMode ? 1 : 0);
            info[5] = (byte)Errors.Count;
            Errors.Take(34).ToArray().CopyTo(info, 6);
            return info;
        }

        private byte[] Rtc(byte instance, byte command, byte[] data)
        {
            if (command == 0x00)
            {
                if (instance == Write)
                {
                    if (data[1] < 1 || data[1] > 12 || data[2] < 1 || data[2] > DateTime.DaysInMonth(2000 + data[0], data[1])
                        || data[3] > 23 || data[4] > 59 || data[5] > 59) return null;
                    _clockSetTo = new DateTime(2000 + data[0], data[1], data[2], data[3], data[4], data[5]);
                    Weekday = data[6];
                    _clockRuns.Restart();
                    return new[] { Ack };
                }
                var now = Clock;
                return new[] { (byte)(now.Year - 2000), (byte)now.Month, (byte)now.Day, (byte)now.Hour, (byte)now.Minute, (byte)now.Second };
            }
            if (command < 1 || command > 6) return null;
            if (instance == Read) return DaylightSavingTable[command - 1].Select(v => (byte)v).ToArray();
            DaylightSavingTable[command - 1] = data.Select(b => (int)b).ToArray();
            return new[] { Ack };
        }

        /// <summary> Start with the length, blocks with their index, end with the byte sum </summary>
        private byte[] Receive(byte command, byte[] data, Func<byte[], bool> complete)
        {
            switch (command)
            {
                case 0x01:
                    _transfer = new byte[BitConverter.ToInt32(data, 0)];
                    return new[] { Ack };
                case 0x02:
                    var offset = (data[0] | data[1] << 8) * 56;
                    if (_transfer == null || offset >= _transfer.Length) return null;
                    Array.Copy(data, 2, _transfer, offset, Math.Min(56, _transfer.Length - offset));
                    return new[] { Ack };
                case 0x03:
                    if (_transfer == null || BitConverter.ToUInt32(data, 0) != _transfer.Aggregate(0u, (s, b) => s + b)
                        || !complete(_transfer)) return null;
                    _transfer = null;
                    return new[] { Ack };
            }
            return null;
        }

        private byte[] Firmware(byte command, byte[] data)
        {
            return Receive(command, data, image =>
            {
                if (image.Length < 2) return false;
                FirmwareVersion = new[] { image[0], image[1] };
                return true;
            });
        }

        /// <summary> The configuration comes as an image of records: kind, index, field, length
        /// (two bytes) and content. A record cut off refuses the whole image. </summary>
        private byte[] ConfigurationTransfer(byte instance, byte command, byte[] data)
        {
            if (instance == Write) return Receive(command, data, StoreRecords);
            var image = Records.SelectMany(r => new[] { (byte)(r.Key >> 16), (byte)(r.Key >> 8), (byte)r.Key, (byte)r.Value.Length, (byte)(r.Value.Length >> 8) }
                .Concat(r.Value)).ToArray();
            switch (command)
            {
                case 0x01: return BitConverter.GetBytes(image.Length);
                case 0x02:
                    var index = data[0] | data[1] << 8;
                    var block = new byte[58];
                    block[0] = data[0];
                    block[1] = data[1];
                    if (index * 56 < image.Length)
                        Array.Copy(image, index * 56, block, 2, Math.Min(56, image.Length - index * 56));
                    return block;
                case 0x03: return BitConverter.GetBytes(image.Aggregate(0u, (s, b) => s + b));
            }
            return null;
        }

        private bool StoreRecords(byte[] image)
        {
            var records = new Dictionary<int, byte[]>();
            for (var i = 0; i < image.Length;)
            {
                var length = i + 5 > image.Length ? int.MaxValue : image[i + 3] | image[i + 4] << 8;
                if (length > image.Length - i - 5) return false;
                records[image[i] << 16 | image[i + 1] << 8 | image[i + 2]] = image.Skip(i + 5).Take(length).ToArray();
                i += 5 + length;
            }
            Records.Clear();
            foreach (var record in records) Records.Add(record.Key, record.Value);
            return true;
        }
    }

    /// <summary> An open connection: the answers wait here until they are read </summary>
    public class StandInStream : HidStream
    {
        private readonly StandInDevice _device;
        private readonly Queue<byte[]> _answers = new Queue<byte[]>();

        public StandInStream(StandInDevice device) : base(device)
        {
            _device = device;
        }

        public override int ReadTimeout { get; set; }
        public override int WriteTimeout { get; set; }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // Nothing is sent anywhere: the 64 bytes after the leading report ID byte are answered
            // at once and the answer is queued, and count is not used, whereas HidSharp's
            // HidStream writes the report to the device.
            var answer = _device.Answer(buffer.Skip(offset + 1).Take(64).ToArray());
            if (answer != null) _answers.Enqueue(answer);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // ReadTimeout is ignored: with no queued answer this throws TimeoutException at once,
            // while HidSharp's HidStream waits up to ReadTimeout before throwing it.
            if (_answers.Count == 0) throw new TimeoutException("The device did not answer.");
            var report = new byte[65];
            _answers.Dequeue().CopyTo(report, 1);
            Array.Copy(report, 0, buffer, offset, Math.Min(count, 65));
            return Math.Min(count, 65);
        }

        /// <summary>
        /// Feature reports always throw NotSupportedException in this stub; HidSharp's HidStream
        /// exchanges them with the device.
        /// </summary>
        public override void GetFeature(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override void SetFeature(byte[] buffer, int offset, int count) => throw new NotSupportedException();
    }
}
