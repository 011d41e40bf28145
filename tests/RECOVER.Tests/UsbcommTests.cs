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
            // Differs from the controller only in product name, so its absence from Devices shows
            // FindDevices filters on that name.
            _list.Devices.Add(new StandInDevice("hid-2", "Keyboard"));
            Usbcomm.UsbDeviceList = _list;
        }

        [Fact]
        public void FindDevicesListsOnlyControllersWithTheirInfos()
        {
            _device.FirmwareVersion = new byte[] { 3, 2 };
            _device.Errors.Add(0x21);

            _uc.FindDevices();

            var found = Assert.Single(_uc.Devices);
            Assert.Equal("hid-1", found.DevicePath);
            Assert.Equal("3.2", found.FirmwareVersionId);
            Assert.False(found.BootloaderMode);
            Assert.Equal("0x21", Assert.Single(found.ErrorFromSelectedDevice).ErrorCode);
        }

        [Fact]
        public void RenamedDeviceIsFoundUnderItsNewName()
        {
            Assert.True(_uc.RenameDevice("hid-1", "Room 12"));
            _uc.FindDevices();
            Assert.Equal("Room 12", _uc.Devices.Single().DeviceName);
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
            Assert.True(_uc.WriteConfiguration("hid-1", new DeviceConfiguration()));

            Assert.True(_uc.SetDeviceFactorySettings("hid-1"));

            Assert.Equal("", _device.Name);
            Assert.Empty(_device.CommissionedGroups);
            Assert.Null(_uc.ReadConfiguration("hid-1"));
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
        public void FirmwareUpgradeWithBackupGoesOnWhenTheDeviceHoldsNoConfiguration()
        {
            var bin = Path.GetTempFileName();
            File.WriteAllBytes(bin, new byte[] { 4, 1 });
            try
            {
                Assert.True(_uc.UpgradeFirmware("hid-1", "3.0", bin, true, "3.0"));
            }
            finally
            {
                File.Delete(bin);
            }
            Assert.Equal(new byte[] { 4, 1 }, _device.FirmwareVersion);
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
        public void ConfigurationWrittenToTheDeviceIsReadBackTheSame()
        {
            // Index 1 of Dali.DalIaddressess, used below with its subaddress 3; Assert.Same later
            // shows the read configuration points back to these shared objects rather than to
            // copies.
            var group3 = Dali.DalIaddressess[1];
            var written = new DeviceConfiguration
            {
                Colors = new ButtonColors { LedColorActiveBrightRed = 255, LedColorStandbyDarkBlue = 201 },
                Intensities = new[] { 100, 40, 80, 10 },
                DayNightThreshold = 300,
                DayPeriod = new[] { 7, 5, 19, 30 },
                GeneralSettings = new[] { 100, 50, 275, 20, 3 },
                GeneralFlags = new[] { true, false, true },
                EarthSeasonsEnabled = true,
                SeasonDates = Enumerable.Range(1, 6).Select(m => new DateTime(2024, 2 * m, m)).ToList(),
                Latitude = 52.52,
                Longitude = 13.405,
                Country = "Germany",
                City = "Berlin",
                TunableWhiteEnabled = true,
                TunableWhiteLevels = Enumerable.Range(0, 36).ToArray(),
                AddressWW = 0x9C,
                AddressCW = 0x9E
            };
            written.DayRoutines.Add(new DayRoutineVariableBox
            {
                ButtonNumber = 3, Mode = true, LightSensrDependece = true, DayRoutineValuebuttonname = "Day", DayRoutineIcon = "sun",
                DataPoints = Enumerable.Range(0, 5).SelectMany(c => new[] { "00:00:00; 07:30:00; 1.00:00:00", c == 0 ? "0; 600; 1200" : "0; " + (20 * c) + "; 0" }).ToList()
            });
            written.DayRoutines.Add(new DayRoutineVariableBox
            {
                ButtonNumber = 5, Mode = false, LightSensrDependece = false, DayRoutineValuebuttonname = "Evening", DayRoutineIcon = "moon",
                DataPoints = new[] { "00:00:00; 18:00:00; 1.00:00:00", "2000; 20000; 100", "40", "30", "20", "10" }.ToList()
            });
            written.DaliCommands.Add(new DalIcommandVariableBox
            {
                ButtonNumber = 1, DayRoutineValuebuttonname = "Hall", DayRoutineIcon = "lamp",
                SelectedDalIaddressess = group3, SelectedDalIsubaddress = group3.DalIsubaddress[3],
                SelectCommandX1 = Dali.Xsource[0], CommandX1Text = "200", SelectCommandX2 = Dali.Xsource[1], CommandX2Text = "",
                SelectCommandY1 = Dali.Y1Source[0], Data0 = 5, Data1 = 2
            });
            written.ExaminationLights.Add(new ExaminationLightVariableBox
            {
                ButtonNumber = 2, ExaminationLightLight = 4, ExaminationLightValue = 80, Data0 = 1, Data1 = 128,
                ExaminationLightValuebuttonname = "Exam", ExaminationLightValueIcon = "exam"
            });
            written.EvvarixHcls.Add(new EvvarixHclVariableBox
            {
                ButtonNumber = 12, EvvarixHclValuebuttonname = "HCL", EvvarixHclIcon = "",
                DataPointsBrithness = new[] { "00:00:00; 1.00:00:00", "100; 50" }.ToList(),
                DataPointsColor = new[] { "00:00:00; 12:00:00; 1.00:00:00", "2700; 6500; 2700" }.ToList()
            });

            Assert.True(_uc.WriteConfiguration("hid-1", written));
            var read = _uc.ReadConfiguration("hid-1");

            Assert.Equal(written.ToRecords(), read.ToRecords());
            Assert.Equal(new[] { 3, 5 }, read.DayRoutines.Select(d => d.ButtonNumber));
            Assert.Equal(written.DayRoutines.Select(d => d.DataPoints), read.DayRoutines.Select(d => d.DataPoints));
            Assert.Equal(new[] { true, false }, read.DayRoutines.Select(d => d.Mode));
            Assert.Equal("Evening", read.DayRoutines[1].DayRoutineValuebuttonname);
            var dali = Assert.Single(read.DaliCommands);
            Assert.Same(group3.DalIsubaddress[3], dali.SelectedDalIsubaddress);
            Assert.Equal(new[] { "Direct arc power", "Off", "Up" }, new[] { dali.SelectCommandX1, dali.SelectCommandX2, dali.SelectCommandY1 }.Select(c => c.DalIcommandName));
            // Y2 was never set and reads back as null, and the empty X2 text reads back empty.
            Assert.Null(dali.SelectCommandY2);
            Assert.Equal(new[] { "200", "" }, new[] { dali.CommandX1Text, dali.CommandX2Text });
            Assert.Equal(128, Assert.Single(read.ExaminationLights).Data1);
            Assert.Equal(written.EvvarixHcls[0].DataPointsColor, Assert.Single(read.EvvarixHcls).DataPointsColor);
            Assert.Equal(201, read.Colors.LedColorStandbyDarkBlue);
            Assert.Equal(written.SeasonDates, read.SeasonDates);
            Assert.Equal("Berlin", read.City);
            Assert.Equal(written.TunableWhiteLevels, read.TunableWhiteLevels);
            Assert.Equal(new[] { 100, 50, 275, 20, 3 }, read.GeneralSettings);
        }

        [Fact]
        public void JobsFailWhenTheDeviceIsGoneOrSilent()
        {
            // No listed device has the path hid-9.
            Assert.False(_uc.SetDeviceFactorySettings("hid-9"));

            _device.Answering = false;
            Assert.False(_uc.SetDeviceFactorySettings("hid-1"));
            Assert.False(_uc.GetTimeAndDate(UsbInstanceRecoverMaster.Read, "hid-1", null, null, out var td, out _));
            Assert.Null(td);
        }
    }
}
