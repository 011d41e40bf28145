/*
 * Converts a device configuration to and from a flat byte image of keyed records. ToRecords
 * gathers every piece in a SortedDictionary under Key(kind, index, field), then writes each entry
 * as a five-byte header plus its content, so the image always lists records in ascending key
 * order. FromRecords runs the other way: Parse splits the image into a dictionary, Find fetches
 * single fields, and the Words, Word, HoursAndMinutes, Times and Values helpers rebuild numbers,
 * time strings and value lists. Day routine programs are read before the buttons, because a button
 * record names its program only by index.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace RECOVER.Models
{
    /// <summary>
    /// A configuration as the device keeps it, and the records it is kept in. Usbcomm moves the
    /// records as one image; each record is kind, index, field, its length (two bytes) and its
    /// content. Numbers wider than a byte are two bytes, low byte first.
    /// </summary>
    public class DeviceConfiguration
    {
        /// <summary> Index the program (0-3); field curve * 3 + (0 hours, 1 minutes, 2 values), where
        /// curve 0 is the brightness and 1-4 the colours; field 15 the general config settings </summary>
        public const byte RecordDayRoutine = 0x20;
        /// <summary> Index the button (1-12); field 0 the function, 1 the name, 2 the icon and, for
        /// Evvarix, 3-5 the brightness and 6-8 the colour curve as hours, minutes and values </summary>
        public const byte RecordButton = 0x21;
        /// <summary> Field 0 the LED colours (ButtonColors), 1 intensities, threshold and day period </summary>
        public const byte RecordIllumination = 0x22;
        /// <summary>
        /// Field 0 holds the five settings followed by the three flags, each as a two-byte number.
        /// </summary>
        public const byte RecordGeneralSettings = 0x23;
        /// <summary> Field 0 flags and the six dates, 1 latitude and longitude, 2 country, 3 city </summary>
        public const byte RecordEarthSeasons = 0x24;
        /// <summary> Field 0 enabled and the warm and cold white addresses, 1 the 36 point levels </summary>
        public const byte RecordTunableWhite = 0x25;

        /// <summary>
        /// Function codes are the first content byte of a button's field 0 record. FromRecords
        /// switches on this byte to decide which list the button joins.
        /// </summary>
        public const byte FunctionDaliCommand = 1;
        public const byte FunctionDayRoutine = 2;
        public const byte FunctionExaminationLight = 3;
        public const byte FunctionEvvarixHcl = 4;

        /// <summary> Programs of the device; one day routine each </summary>
        public const int Programs = 4;
        /// <summary> A brightness value is sent as its level: 200 levels of 6 lux or of 100 lumen </summary>
        public const int LuxStep = 6;
        public const int LumenStep = 100;
        /// <summary> A DALI level of 255 (mask) stands for a command that takes none </summary>
        private const byte NoLevel = 0xFF;
        /// <summary>
        /// Written in place of a command that is not set. On reading, Command(source, value)
        /// returns null for it unless a source lists that value.
        /// </summary>
        private const int NoCommand = 0xFFFF;

        /// <summary>
        /// FromRecords fills these lists in button order, 1 to 12, with FunctionNumber counting
        /// from 1 within each list. ToRecords writes DayRoutines[p] as program p, so only the first
        /// four day routines reach the image.
        /// </summary>
        public List<DalIcommandVariableBox> DaliCommands { get; } = new List<DalIcommandVariableBox>();
        public List<DayRoutineVariableBox> DayRoutines { get; } = new List<DayRoutineVariableBox>();
        public List<EvvarixHclVariableBox> EvvarixHcls { get; } = new List<EvvarixHclVariableBox>();
        public List<ExaminationLightVariableBox> ExaminationLights { get; } = new List<ExaminationLightVariableBox>();

        /// <summary>
        /// Written as one twelve-byte record, three colour bytes for each of the four LED states,
        /// in the order FromRecords reads them back.
        /// </summary>
        public ButtonColors Colors { get; set; } = new ButtonColors();
        /// <summary> Active day, active night, inactive day, inactive night </summary>
        public int[] Intensities { get; set; } = new int[4];
        /// <summary>
        /// Stored as one two-byte number between the four intensities and the day period.
        /// </summary>
        public int DayNightThreshold { get; set; }
        /// <summary> Start hour and minute, end hour and minute of the day period </summary>
        public int[] DayPeriod { get; set; } = new int[4];

        /// <summary> Reading light maximum and middle value, its follow-up time, nurse light value,
        /// press time of the second function layer </summary>
        public int[] GeneralSettings { get; set; } = new int[5];
        /// <summary> Restart the day routine daily, demonstration mode at night, cleaning mode </summary>
        public bool[] GeneralFlags { get; set; } = new bool[3];

        public bool EarthSeasonsEnabled { get; set; }
        public bool AutomaticDateEnabled { get; set; }
        /// <summary>
        /// Each date is stored as year minus 2000, month and day, one byte each, so only years from
        /// 2000 to 2255 keep their value.
        /// </summary>
        public List<DateTime> SeasonDates { get; set; } = new List<DateTime>();
        /// <summary>
        /// Latitude and longitude are stored as two eight-byte doubles in BitConverter byte order,
        /// latitude first.
        /// </summary>
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Country { get; set; }
        public string City { get; set; }

        public bool TunableWhiteEnabled { get; set; }
        /// <summary> The Y level of each of the 36 points of the curve </summary>
        public int[] TunableWhiteLevels { get; set; } = new int[36];
        /// <summary>
        /// Written after the enabled flag as two-byte numbers in the tunable white field 0 record.
        /// </summary>
        public int AddressWW { get; set; }
        public int AddressCW { get; set; }

        /// <summary> The records of the configuration, as one image </summary>
        public byte[] ToRecords()
        {
            // Because the dictionary is sorted, the image orders records by kind, then index, then
            // field. A later write to the same key replaces the earlier one, so when two boxes
            // name the same button, the one written later in this method decides that button's
            // field 0 record.
            var records = new SortedDictionary<int, byte[]>();
            // All four programs get a general config record. A program without a box keeps the
            // default table, and FromRecords skips any program whose byte 3 is 0.
            for (var p = 0; p < Programs; p++)
            {
                // A copy of the default table that every unset program of a new Usbconfiguration shares.
                var general = new Usbconfiguration().DayRoutineProgram0GeneralConfigSettings.ToArray();
                if (p < DayRoutines.Count)
                {
                    var box = DayRoutines[p];
                    // Curve 0 is the brightness and curves 1 to 4 are the colours. Each curve
                    // becomes three records: hours, minutes and values, in fields c * 3 to c * 3 +
                    // 2.
                    for (var c = 0; c < 5; c++)
                    {
                        // A static routine keeps its colours all day at the slider values.
                        var times = box.Mode ? box.DataPoints[2 * c] : c == 0 ? box.DataPoints[0] : "00:00:00; 1.00:00:00";
                        // In static mode, colour c is the constant slider value DataPoints[1 + c],
                        // given twice over the whole day. A slider of 40 gives times "00:00:00;
                        // 1.00:00:00" and values "40; 40", stored as hours [0, 24], minutes [0, 0]
                        // and values [40, 40].
                        var values = box.Mode ? box.DataPoints[2 * c + 1] : c == 0 ? box.DataPoints[1] : box.DataPoints[1 + c] + "; " + box.DataPoints[1 + c];
                        // Brightness is divided by the lux or lumen step and rounded, while
                        // colours are stored as they are. For example, 5000 lumen becomes 50, and
                        // 300 lux also becomes 50.
                        var step = c > 0 ? 1 : box.LightSensrDependece ? LuxStep : LumenStep;
                        // The curve array holds the hour bytes, the minute bytes and the value
                        // bytes, in that order, which the loop below writes to the three fields.
                        var curve = HoursAndMinutes(times).Concat(new[] { Values(values).Select(v => (byte)Math.Round(v / step)).ToArray() }).ToArray();
                        for (var part = 0; part < 3; part++)
                            records[Key(RecordDayRoutine, p, c * 3 + part)] = curve[part];
                    }
                    // 3 enabled, 4 dynamic, 5 light sensor dependence, 6 button; the rest as the default table has it
                    general[3] = 1;
                    general[4] = (byte)(box.Mode ? 1 : 0);
                    general[5] = (byte)(box.LightSensrDependece ? 1 : 0);
                    general[6] = (byte)box.ButtonNumber;
                    // The button record carries the day routine code and the program index p.
                    // FromRecords uses p to pick the routine it built from that program's records.
                    records[Key(RecordButton, box.ButtonNumber, 0)] = new[] { FunctionDayRoutine, (byte)p };
                    Name(records, box.ButtonNumber, box.DayRoutineValuebuttonname, box.DayRoutineIcon);
                }
                // Written for every program, including those left at the default table.
                records[Key(RecordDayRoutine, p, 15)] = general;
            }

            // Field 0 is fourteen bytes: code, subaddress, the X1, X2, Y1 and Y2 command values as
            // two-byte words, the two levels, then Data0 and Data1. FromRecords reads the same
            // offsets 2, 10, 11, 12 and 13.
            foreach (var box in DaliCommands)
            {
                records[Key(RecordButton, box.ButtonNumber, 0)] = new[] { FunctionDaliCommand, (byte)box.SelectedDalIsubaddress.DalIsubaddressValue }
                    .Concat(Words(Command(box.SelectCommandX1), Command(box.SelectCommandX2), Command(box.SelectCommandY1), Command(box.SelectCommandY2)))
                    .Concat(new[] { Level(box.CommandX1Text), Level(box.CommandX2Text), (byte)box.Data0, (byte)box.Data1 }).ToArray();
                Name(records, box.ButtonNumber, box.DayRoutineValuebuttonname, box.DayRoutineIcon);
            }
            foreach (var box in ExaminationLights)
            {
                // Five bytes: code, light, value, Data0 and Data1. Each int is cast to a single
                // byte, so only its low eight bits are kept.
                records[Key(RecordButton, box.ButtonNumber, 0)] = new[] { FunctionExaminationLight, (byte)box.ExaminationLightLight,
                    (byte)box.ExaminationLightValue, (byte)box.Data0, (byte)box.Data1 };
                Name(records, box.ButtonNumber, box.ExaminationLightValuebuttonname, box.ExaminationLightValueIcon);
            }
            foreach (var box in EvvarixHcls)
            {
                // Field 0 holds only the function code. The two curves go to fields 3 to 5 and 6
                // to 8.
                records[Key(RecordButton, box.ButtonNumber, 0)] = new[] { FunctionEvvarixHcl };
                Name(records, box.ButtonNumber, box.EvvarixHclValuebuttonname, box.EvvarixHclIcon);
                var curves = new[] { box.DataPointsBrithness, box.DataPointsColor };
                for (var c = 0; c < 2; c++)
                {
                    // Only entry 0 of each curve list, the times, and entry 1, the values, are
                    // used.
                    var times = HoursAndMinutes(curves[c][0]);
                    records[Key(RecordButton, box.ButtonNumber, 3 + 3 * c)] = times[0];
                    records[Key(RecordButton, box.ButtonNumber, 4 + 3 * c)] = times[1];
                    // These values are rounded to whole numbers and kept as two-byte words. Unlike
                    // day routine brightness, they are not divided by a step.
                    records[Key(RecordButton, box.ButtonNumber, 5 + 3 * c)] = Words(Values(curves[c][1]).Select(v => (int)Math.Round(v)).ToArray());
                }
            }

            // The order here must match the indices FromRecords reads, colors[0] to colors[11].
            records[Key(RecordIllumination, 0, 0)] = new[]
            {
                Colors.LedColorActiveBrightRed, Colors.LedColorActiveBrightGreen, Colors.LedColorActiveBrightBlue,
                Colors.LedColorActiveDarkRed, Colors.LedColorActiveDarkGreen, Colors.LedColorActiveDarkBlue,
                Colors.LedColorStandbyBrightRed, Colors.LedColorStandbyBrightGreen, Colors.LedColorStandbyBrightBlue,
                Colors.LedColorStandbyDarkRed, Colors.LedColorStandbyDarkGreen, Colors.LedColorStandbyDarkBlue
            };
            // Nine numbers: the four intensities, the threshold, then start hour, start minute,
            // end hour and end minute. FromRecords splits them with Take(4), index 4 and Skip(5).
            records[Key(RecordIllumination, 0, 1)] = Words(Intensities.Concat(new[] { DayNightThreshold }).Concat(DayPeriod).ToArray());
            // Eight numbers: the five settings, then the three flags as 0 or 1.
            records[Key(RecordGeneralSettings, 0, 0)] = Words(GeneralSettings.Concat(GeneralFlags.Select(f => f ? 1 : 0)).ToArray());
            // Two flag bytes, followed by three bytes for each date.
            records[Key(RecordEarthSeasons, 0, 0)] = new[] { (byte)(EarthSeasonsEnabled ? 1 : 0), (byte)(AutomaticDateEnabled ? 1 : 0) }
                .Concat(SeasonDates.SelectMany(d => new[] { (byte)(d.Year - 2000), (byte)d.Month, (byte)d.Day })).ToArray();
            // Sixteen bytes. FromRecords reads them back at offsets 0 and 8.
            records[Key(RecordEarthSeasons, 0, 1)] = BitConverter.GetBytes(Latitude).Concat(BitConverter.GetBytes(Longitude)).ToArray();
            records[Key(RecordEarthSeasons, 0, 2)] = Encoding.UTF8.GetBytes(Country ?? "");
            records[Key(RecordEarthSeasons, 0, 3)] = Encoding.UTF8.GetBytes(City ?? "");
            records[Key(RecordTunableWhite, 0, 0)] = Words(TunableWhiteEnabled ? 1 : 0, AddressWW, AddressCW);
            records[Key(RecordTunableWhite, 0, 1)] = Words(TunableWhiteLevels);

            // Each record is written as its kind, index and field, taken from the key's three
            // bytes, then the length low byte and high byte, then the content. For example, the
            // twelve-byte colour record starts 22 00 00 0C 00. Content must stay under 65536 bytes
            // for the length to fit.
            return records.SelectMany(r => new[] { (byte)(r.Key >> 16), (byte)(r.Key >> 8), (byte)r.Key, (byte)r.Value.Length, (byte)(r.Value.Length >> 8) }
                .Concat(r.Value)).ToArray();
        }

        /// <summary> The configuration the records of an image hold </summary>
        public static DeviceConfiguration FromRecords(byte[] image)
        {
            // The image is expected to come from ToRecords. The illumination, general settings,
            // seasons and tunable white records are read below without a check, so each must be
            // present.
            var records = Parse(image);
            var device = new DeviceConfiguration();
            // Indexed by program. A slot stays null when the program has no general record or its
            // byte 3 is 0.
            var dayRoutines = new DayRoutineVariableBox[Programs];
            for (var p = 0; p < Programs; p++)
            {
                var general = Find(records, RecordDayRoutine, p, 15);
                if (general == null || general[3] == 0) continue;
                var reading = new DayRoutineReadingVariables
                {
                    Programenabled = true,
                    IsDynamic = general[4] != 0,
                    LightSensorDependenceProgram = general[5] != 0,
                    Button = general[6]
                };
                for (var c = 0; c < 5; c++)
                {
                    reading.Hour[c] = Find(records, RecordDayRoutine, p, c * 3);
                    reading.Minutes[c] = Find(records, RecordDayRoutine, p, c * 3 + 1);
                    reading.Value[c] = Find(records, RecordDayRoutine, p, c * 3 + 2);
                }
                // The button number is taken from byte 6 of the general table, not from the button
                // record that later refers to this program.
                dayRoutines[p] = DayRoutine(reading);
            }

            // Buttons are scanned from 1 to 12 in order, which fixes the FunctionNumber order
            // within each list.
            for (var b = 1; b <= 12; b++)
            {
                var function = Find(records, RecordButton, b, 0);
                if (function == null) continue;
                // Name and icon records must exist for every button with a function record.
                // ToRecords always writes both through Name.
                var name = Encoding.UTF8.GetString(Find(records, RecordButton, b, 1));
                var icon = Encoding.UTF8.GetString(Find(records, RecordButton, b, 2));
                switch (function[0])
                {
                    case FunctionDaliCommand:
                        // Chooses the first address whose subaddresses include this value. If
                        // there is none, First throws InvalidOperationException and the read
                        // stops.
                        var address = Dali.DalIaddressess.First(a => a.DalIsubaddress.Any(s => s.DalIsubaddressValue == function[1]));
                        // A level byte of NoLevel reads back as empty text, which mirrors what
                        // Level writes for empty or unparsable text.
                        device.DaliCommands.Add(new DalIcommandVariableBox
                        {
                            FunctionNumber = device.DaliCommands.Count + 1,
                            ButtonNumber = b,
                            SelectedDalIaddressess = address,
                            SelectedDalIsubaddress = address.DalIsubaddress.First(s => s.DalIsubaddressValue == function[1]),
                            SelectCommandX1 = Command(Dali.Xsource, Word(function, 2, 0)),
                            SelectCommandX2 = Command(Dali.Xsource, Word(function, 2, 1)),
                            SelectCommandY1 = Command(Dali.Y1Source, Word(function, 2, 2)),
                            SelectCommandY2 = Command(Dali.Y2Source, Word(function, 2, 3)),
                            CommandX1Text = function[10] == NoLevel ? "" : function[10].ToString(),
                            CommandX2Text = function[11] == NoLevel ? "" : function[11].ToString(),
                            Data0 = function[12],
                            Data1 = function[13],
                            DayRoutineValuebuttonname = name,
                            DayRoutineIcon = icon
                        });
                        break;
                    case FunctionDayRoutine:
                        // function[1] is the program index that ToRecords wrote. The box was
                        // already built from that program's records in the loop above.
                        var dayRoutine = dayRoutines[function[1]];
                        dayRoutine.FunctionNumber = device.DayRoutines.Count + 1;
                        dayRoutine.DayRoutineValuebuttonname = name;
                        dayRoutine.DayRoutineIcon = icon;
                        device.DayRoutines.Add(dayRoutine);
                        break;
                    case FunctionExaminationLight:
                        device.ExaminationLights.Add(new ExaminationLightVariableBox
                        {
                            FunctionNumber = device.ExaminationLights.Count + 1,
                            ButtonNumber = b,
                            ExaminationLightLight = function[1],
                            ExaminationLightValue = function[2],
                            Data0 = function[3],
                            Data1 = function[4],
                            ExaminationLightValuebuttonname = name,
                            ExaminationLightValueIcon = icon
                        });
                        break;
                    case FunctionEvvarixHcl:
                        // c = 0 is the brightness curve, in fields 3 to 5, and c = 1 is the colour
                        // curve, in fields 6 to 8. Values are rebuilt from two-byte words and
                        // joined with "; " in invariant form.
                        var curves = Enumerable.Range(0, 2).Select(c =>
                        {
                            var values = Find(records, RecordButton, b, 5 + 3 * c);
                            return new List<string>
                            {
                                Times(Find(records, RecordButton, b, 3 + 3 * c), Find(records, RecordButton, b, 4 + 3 * c)),
                                string.Join("; ", Enumerable.Range(0, values.Length / 2).Select(i => Word(values, 0, i).ToString(CultureInfo.InvariantCulture)))
                            };
                        }).ToList();
                        device.EvvarixHcls.Add(new EvvarixHclVariableBox
                        {
                            FunctionNumber = device.EvvarixHcls.Count + 1,
                            ButtonNumber = b,
                            DataPointsBrithness = curves[0],
                            DataPointsColor = curves[1],
                            EvvarixHclValuebuttonname = name,
                            EvvarixHclIcon = icon
                        });
                        break;
                }
            }

            // The twelve colour bytes map back in the order ToRecords wrote them.
            var colors = Find(records, RecordIllumination, 0, 0);
            device.Colors = new ButtonColors
            {
                LedColorActiveBrightRed = colors[0], LedColorActiveBrightGreen = colors[1], LedColorActiveBrightBlue = colors[2],
                LedColorActiveDarkRed = colors[3], LedColorActiveDarkGreen = colors[4], LedColorActiveDarkBlue = colors[5],
                LedColorStandbyBrightRed = colors[6], LedColorStandbyBrightGreen = colors[7], LedColorStandbyBrightBlue = colors[8],
                LedColorStandbyDarkRed = colors[9], LedColorStandbyDarkGreen = colors[10], LedColorStandbyDarkBlue = colors[11]
            };
            // For example, nine words 100, 80, 40, 20, 300, 7, 0, 21, 30 give intensities 100, 80,
            // 40, 20, threshold 300 and day period 7:00 to 21:30.
            var illumination = Words(Find(records, RecordIllumination, 0, 1));
            device.Intensities = illumination.Take(4).ToArray();
            device.DayNightThreshold = illumination[4];
            device.DayPeriod = illumination.Skip(5).ToArray();
            var settings = Words(Find(records, RecordGeneralSettings, 0, 0));
            device.GeneralSettings = settings.Take(5).ToArray();
            device.GeneralFlags = settings.Skip(5).Select(f => f != 0).ToArray();
            var seasons = Find(records, RecordEarthSeasons, 0, 0);
            device.EarthSeasonsEnabled = seasons[0] != 0;
            device.AutomaticDateEnabled = seasons[1] != 0;
            // The condition requires a full triple starting at i, so a trailing partial triple is
            // ignored.
            for (var i = 2; i + 2 < seasons.Length; i += 3)
                device.SeasonDates.Add(new DateTime(2000 + seasons[i], seasons[i + 1], seasons[i + 2]));
            var location = Find(records, RecordEarthSeasons, 0, 1);
            // Reads bytes 0 to 7 and 8 to 15, the order ToRecords wrote them in.
            device.Latitude = BitConverter.ToDouble(location, 0);
            device.Longitude = BitConverter.ToDouble(location, 8);
            device.Country = Encoding.UTF8.GetString(Find(records, RecordEarthSeasons, 0, 2));
            device.City = Encoding.UTF8.GetString(Find(records, RecordEarthSeasons, 0, 3));
            var tunableWhite = Words(Find(records, RecordTunableWhite, 0, 0));
            device.TunableWhiteEnabled = tunableWhite[0] != 0;
            device.AddressWW = tunableWhite[1];
            device.AddressCW = tunableWhite[2];
            device.TunableWhiteLevels = Words(Find(records, RecordTunableWhite, 0, 1));
            return device;
        }

        /// <summary>
        /// Walks the image one header at a time: bytes i to i + 2 give the key, and bytes i + 3 and
        /// i + 4 give the length, low byte first. A record with the same key as an earlier one
        /// replaces it. An image cut inside a header throws on the index, while one cut inside
        /// content yields a shorter array through Take.
        /// </summary>
        private static Dictionary<int, byte[]> Parse(byte[] image)
        {
            var records = new Dictionary<int, byte[]>();
            for (var i = 0; i < image.Length;)
            {
                // For example, length bytes 0C 00 give 12, and the next header starts 17 bytes
                // after this one.
                var length = image[i + 3] | image[i + 4] << 8;
                records[Key(image[i], image[i + 1], image[i + 2])] = image.Skip(i + 5).Take(length).ToArray();
                i += 5 + length;
            }
            return records;
        }

        /// <summary>
        /// Turns stored bytes back into the strings ToRecords parses: times as "hh:mm:ss" joined by
        /// "; ", and brightness multiplied back by its step. A stored 50 becomes 300 with the lux
        /// step and 5000 with the lumen step.
        /// </summary>
        private static DayRoutineVariableBox DayRoutine(DayRoutineReadingVariables reading)
        {
            var step = reading.LightSensorDependenceProgram ? LuxStep : LumenStep;
            // Builds ten rows: the times and then the values of each curve, curve 0 first.
            var rows = Enumerable.Range(0, 5).SelectMany(c => new[]
            {
                Times(reading.Hour[c], reading.Minutes[c]),
                string.Join("; ", reading.Value[c].Select(v => (v * (c == 0 ? step : 1)).ToString(CultureInfo.InvariantCulture)))
            }).ToList();
            return new DayRoutineVariableBox
            {
                ButtonNumber = reading.Button,
                Mode = reading.IsDynamic,
                LightSensrDependece = reading.LightSensorDependenceProgram,
                // A static routine: brightness times and values, then the four colour sliders.
                DataPoints = reading.IsDynamic ? rows : rows.Take(2).Concat(Enumerable.Range(1, 4).Select(c => reading.Value[c][0].ToString())).ToList()
            };
        }

        /// <summary>
        /// Writes fields 1 and 2 of a button. A null name or icon becomes an empty record, which
        /// reads back as an empty string.
        /// </summary>
        private static void Name(IDictionary<int, byte[]> records, int button, string name, string icon)
        {
            records[Key(RecordButton, button, 1)] = Encoding.UTF8.GetBytes(name ?? "");
            records[Key(RecordButton, button, 2)] = Encoding.UTF8.GetBytes(icon ?? "");
        }

        /// <summary>
        /// Packs kind, index and field into one int. For example, Key(0x21, 3, 1) is 0x210301.
        /// Index and field must stay below 256, or they spill into the next part.
        /// </summary>
        private static int Key(int kind, int index, int field)
        {
            return kind << 16 | index << 8 | field;
        }

        /// <summary>
        /// Returns null, not an empty array, when no record has the key.
        /// </summary>
        private static byte[] Find(IDictionary<int, byte[]> records, int kind, int index, int field)
        {
            return records.TryGetValue(Key(kind, index, field), out var content) ? content : null;
        }

        /// <summary> Hours and minutes of "hh:mm:ss" times joined by ';'; "1.00:00:00" is 24:00 </summary>
        private static byte[][] HoursAndMinutes(string times)
        {
            // TotalMinutes of "07:30:00" is 450, which gives hour 7 and minute 30. "1.00:00:00" is
            // 1440, which gives hour 24 and minute 0.
            var minutes = times.Split(';').Select(t => (int)TimeSpan.Parse(t.Trim(), CultureInfo.InvariantCulture).TotalMinutes).ToArray();
            return new[] { minutes.Select(m => (byte)(m / 60)).ToArray(), minutes.Select(m => (byte)(m % 60)).ToArray() };
        }

        private static string Times(byte[] hours, byte[] minutes)
        {
            // new TimeSpan(24, 0, 0).ToString() is "1.00:00:00", so the end of the day survives a
            // round trip through HoursAndMinutes.
            return string.Join("; ", hours.Select((h, i) => new TimeSpan(h, minutes[i], 0).ToString()));
        }

        private static IEnumerable<double> Values(string values)
        {
            // Parsed with the invariant culture, so "12.5" reads as twelve and a half under any
            // system culture. An empty item throws FormatException.
            return values.Split(';').Select(v => double.Parse(v.Trim(), CultureInfo.InvariantCulture));
        }

        private static int Command(Dali.DalIcommands command)
        {
            // A command that is not set becomes NoCommand.
            return command?.DalIsubaddressValue ?? NoCommand;
        }

        private static Dali.DalIcommands Command(List<Dali.DalIcommands> source, int value)
        {
            return source.FirstOrDefault(c => c.DalIsubaddressValue == value);
        }

        private static byte Level(string text)
        {
            // Empty, non-numeric and out-of-range text, and 255 itself, all become NoLevel. So the
            // text "255" reads back as empty.
            return byte.TryParse(text, out var level) && level != NoLevel ? level : NoLevel;
        }

        private static byte[] Words(params int[] values)
        {
            // Each int becomes two bytes, low byte first, and bits above the sixteenth are
            // dropped. For example, 300 gives 2C 01.
            return values.SelectMany(v => new[] { (byte)v, (byte)(v >> 8) }).ToArray();
        }

        private static int[] Words(byte[] bytes)
        {
            // Integer division drops an odd trailing byte.
            return Enumerable.Range(0, bytes.Length / 2).Select(i => Word(bytes, 0, i)).ToArray();
        }

        private static int Word(byte[] bytes, int offset, int i)
        {
            // offset counts bytes and i counts words. For example, Word(b, 2, 1) reads bytes 4 and
            // 5.
            return bytes[offset + 2 * i] | bytes[offset + 2 * i + 1] << 8;
        }
    }
}
