using System;
using System.IO;
using System.Linq;
using DeviceStandIn;
using RECOVER.Infrastructure;
using RECOVER.Models;
using Xunit;

namespace RECOVER.Tests
{
    public class UsbcommTests
    {
        private readonly StandInDeviceList _list = new StandInDeviceList();
        private readonly StandInDevice _device = new StandInDevice("hid-1", "RECOVER Wall Controller");
        private readonly Usbcomm _uc = new Usbcomm();

        public UsbcommTests()
        {
            _list.Devices.Add(_device);
            _list.Devices.Add(new StandInDevice("hid-2", "Keyboard"));
            Usbcomm.UsbDeviceList = _list;
        }

        [Fact]
        public void FindDevicesListsOnlyControllersWithTheirInfos()
        {
            _device.FirmwareVersion = new byte[] { 3, 2 };
            _device.Errors.Add(0x21);
            _device.CustomSerialNumber = "R-0042";

            _uc.FindDevices();

            var found = Assert.Single(_uc.Devices);
            Assert.Equal("hid-1", found.DevicePath);
            Assert.Equal("3.2", found.FirmwareVersionId);
            Assert.Equal("R-0042", found.CustomSerialNumber);
            Assert.False(found.BootloaderMode);
            Assert.Equal("0x21", Assert.Single(found.ErrorFromSelectedDevice).ErrorCode);
        }

        [Fact]
        public void RenamedDeviceIsFoundUnderItsNewName()
        {
            Assert.True(_uc.RenameDevice("hid-1", "Room 12"));
            _uc.FindDevices();
            Assert.Equal("Room 12", _uc.Devices.Single().DeviceName);
            Assert.False(_uc.RenameDevice("hid-1", new string('x', 61)));
        }

        [Fact]
        public void TimeAndDateWrittenAreReadBackWithTheDaylightSavingTable()
        {
            var dst = Enumerable.Range(0, 6).Select(row => Enumerable.Repeat(row + 1, 60).ToArray()).ToArray();
            Assert.True(_uc.GetTimeAndDate(UsbInstanceRecoverMaster.Write, "hid-1",
                new[] { "24", "3", "5", "8", "7", "9", "2" }, dst, out _, out _));

            Assert.True(_uc.GetTimeAndDate(UsbInstanceRecoverMaster.Read, "hid-1", null, null, out var td, out var readDst));

            Assert.Equal(new[] { "24", "3", "5", "8", "7" }, td.Take(5));
            Assert.Equal(dst, readDst);
            Assert.Equal(2, _device.Weekday);
        }

        [Fact]
        public void FactorySettingsClearWhatWasSet()
        {
            _uc.RenameDevice("hid-1", "Room 12");
            _uc.SendCommissionCommand(2, "hid-1");
            _device.Configuration = new byte[] { 1, 2, 3 };

            Assert.True(_uc.SetDeviceFactorySettings("hid-1"));

            Assert.Equal("", _device.Name);
            Assert.Empty(_device.CommissionedGroups);
            Assert.False(_uc.ReadDataFromUsbDevice("hid-1", Path.GetTempPath(), Guid.NewGuid().ToString(), "3.0"));
        }

        [Fact]
        public void PairingAcceptsGroupsOneToSix()
        {
            Assert.True(_uc.SendCommissionCommand(6, "hid-1"));
            Assert.False(_uc.SendCommissionCommand(7, "hid-1"));
            Assert.Equal(new[] { 6 }, _device.CommissionedGroups);
        }

        [Fact]
        public void CustomMessageReadReturnsTheAnswerAndWriteOnlySends()
        {
            var rtcPreset = new byte[64];
            new byte[] { 17, 16, 20, 0 }.CopyTo(rtcPreset, 0);
            Assert.True(_uc.SendCustomMessage("hid-1", rtcPreset, UsbInstanceRecoverMaster.Write, out var none));
            Assert.Null(none);

            var readClock = new byte[64];
            new byte[] { 0x12, 16, 20, 0 }.CopyTo(readClock, 0);
            Assert.True(_uc.SendCustomMessage("hid-1", readClock, UsbInstanceRecoverMaster.Read, out var answer));
            Assert.Equal(new byte[] { 0x12, 16, 20, 0, 0, 1, 1 }, answer.Take(7));

            var unknown = new byte[64];
            unknown[0] = 0x12;
            Assert.True(_uc.SendCustomMessage("hid-1", unknown, UsbInstanceRecoverMaster.Read, out var noAnswer));
            Assert.Null(noAnswer);
        }

        [Fact]
        public void FirmwareUpgradeInstallsTheImageAndLeavesTheBootloader()
        {
            var bin = Path.GetTempFileName();
            File.WriteAllBytes(bin, new byte[] { 4, 1 }.Concat(Enumerable.Range(0, 300).Select(i => (byte)i)).ToArray());
            try
            {
                Assert.True(_uc.UpgradeFirmware("hid-1", "3.0", bin, false, "3.0"));
            }
            finally
            {
                File.Delete(bin);
            }

            _uc.FindDevices();
            Assert.Equal("4.1", _uc.Devices.Single().FirmwareVersionId);
            Assert.False(_uc.Devices.Single().BootloaderMode);
        }

        [Fact]
        public void ExitBootloaderReturnsToTheApplication()
        {
            _device.BootloaderMode = true;
            Assert.False(_uc.RenameDevice("hid-1", "Room 12"));

            Assert.True(_uc.ExitBootloadeMode("hid-1"));

            _uc.FindDevices();
            Assert.Equal("Application", _uc.Devices.Single().DeviceMode);
        }

        [Fact]
        public void ConfigurationWrittenToTheDeviceIsReadBackAsTheSameFile()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            try
            {
                var content = Enumerable.Range(0, 1000).Select(i => (byte)(i * 7)).ToArray();
                File.WriteAllBytes(folder + "Ward.zalbedor", content);

                Assert.True(_uc.WriteDataToUsbDevice("hid-1", "3.0", folder, "Ward.zalbedor"));
                Assert.True(_uc.ReadDataFromUsbDevice("hid-1", folder, "Ward back", "3.0"));

                Assert.Equal(content, File.ReadAllBytes(folder + "Ward back.zalbedor"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void JobsFailWhenTheDeviceIsGoneOrSilent()
        {
            Assert.False(_uc.SetDeviceFactorySettings("hid-9"));

            _device.Answering = false;
            Assert.False(_uc.SetDeviceFactorySettings("hid-1"));
            Assert.False(_uc.GetTimeAndDate(UsbInstanceRecoverMaster.Read, "hid-1", null, null, out var td, out _));
            Assert.Null(td);
        }
    }
}
