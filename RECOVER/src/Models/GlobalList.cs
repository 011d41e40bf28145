/*
 * Holds the program's preset lighting data as public static fields, all filled once by the static
 * constructor the first time any member of GlobalList is used. There is a palette of named RGB
 * colours, daily curves of time/value nodes for several channels, and three fixed colour mixes
 * given as per-channel numbers. Every field is public and mutable. A list changed or replaced
 * anywhere is changed for all code that reads it afterwards. Curve nodes are listed in ascending
 * time order; most curves run from 0:00 to 24:00, but the two DaliTW curves run hourly from 5:00
 * to 23:00.
 */
using RECOVER.ViewModels;
using System.Collections.Generic;
using System.Windows.Media;

namespace RECOVER.Models
{
    /// <summary>
    /// Being static, the class cannot be instantiated. Its data lives for the whole process and is
    /// shared by every caller.
    /// </summary>
    public static class GlobalList
    {
        /// <summary>
        /// This field initializer runs before the static constructor body, so the Add calls there
        /// find an existing empty list. The constructor adds "Off" first, so it sits at index 0,
        /// followed by ten more named colours.
        /// </summary>
        public static List<ColorIlluminationItem> ColorList = new List<ColorIlluminationItem>();

        /// <summary>
        /// Each colour is stored twice: as a Brush for display and as three separate byte channels.
        /// The constructor keeps both forms equal, so anyone adding or editing an entry must change
        /// both, or the shown colour and the channel values will disagree.
        /// </summary>
        public class ColorIlluminationItem
        {
            public byte BlueColor { get; set; }
            /// <summary>
            /// The SolidColorBrush instances created below are not frozen. In WPF that ties them to
            /// the thread that runs the static constructor, and using them from another thread can
            /// throw.
            /// </summary>
            public Brush Color { get; set; }
            public string ColorName { get; set; }
            public byte GreenColor { get; set; }
            public byte RedColor { get; set; }
        }

        /// <summary>
        /// Unlike ColorList, this field and the other curve and profile fields below have no
        /// initializer. They get their lists only inside the static constructor, which the runtime
        /// runs before any outside code can read them.
        /// </summary>
        public static List<NodesPositions> Dynamic2200K;

        public static List<NodesPositions> Dynamic2700K;

        public static List<NodesPositions> Dynamic6600K;

        public static List<NodesPositions> DynamicBlue;

        /// <summary>
        /// DynamicBrightness uses a larger value scale than the colour curves. It peaks at 1175,
        /// while Dynamic2200K, Dynamic2700K, Dynamic6600K and DynamicBlue stay between 0 and 100.
        /// </summary>
        public static List<NodesPositions> DynamicBrightness;

        public static List<NodesPositions> StaticBrightnessList;

        /// <summary>
        /// The two DaliTW curves have no 0:00 or 24:00 node. Any code reading them sees no points
        /// before 5:00 or after 23:00.
        /// </summary>
        public static List<NodesPositions> DaliTWCurve1800K;

        public static List<NodesPositions> DaliTWCurve4000K;

        /// <summary>
        /// EvvarixHclColor uses its own scale, from 0 up to 15040, and is not monotonic while
        /// rising. It goes from 5120 at 7:10 down to 2800 at 7:20 and then up to 7040 at 7:30.
        /// </summary>
        public static List<NodesPositions> EvvarixHclColor;

        /// <summary>
        /// Each profile gives one number per channel, named for the 2200K, 2700K, 6500K and blue
        /// outputs. The constructor sets them to 0, 1, 66 or 100.
        /// </summary>
        public static List<ColorItem> StaticLightColorProfiles;

        public class ColorItem
        {
            public int LightColor2200Kproc { get; set; }
            public int LightColor2700Kproc { get; set; }
            public int LightColor6500Kproc { get; set; }
            public int LightColorBlueproc { get; set; }
            public string LightColorName { get; set; }
        }
        /// <summary>
        /// One point of a daily curve. Hour and Minutes together give the time of day; for example,
        /// Hour 7 with Minutes 10 means 7:10. The day's end is written as Hour 24, Minutes 0, not
        /// as 23:59.
        /// </summary>
        public class NodesPositions
        {
            public double Hour { get; set; }
            public double Minutes { get; set; }
            public double Value { get; set; }
        }

        /// <summary>
        /// The runtime runs this body once, before the first access to any static member, and
        /// blocks other threads until it finishes. If anything in it throws, every later use of
        /// GlobalList throws a TypeInitializationException.
        /// </summary>
        static GlobalList()
        {
            // "Off" is encoded as black (0, 0, 0). Picking it puts all three channels at zero, not
            // a separate off flag.
            ColorList.Add(new ColorIlluminationItem
            {
                ColorName = "Off",
                Color = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                RedColor = 0,
                GreenColor = 0,
                BlueColor = 0,
            });
            ColorList.Add(new ColorIlluminationItem
            {
                ColorName = "White",
                Color = new SolidColorBrush(Color.FromRgb(255, 255, 255)),
                RedColor = 255,
                GreenColor = 255,
                BlueColor = 255,
            });
            ColorList.Add(new ColorIlluminationItem
            {
                ColorName = "Red",
                Color = new SolidColorBrush(Color.FromRgb(255, 0, 0)),
                RedColor = 255,
                GreenColor = 0,
                BlueColor = 0,
            });
            ColorList.Add(new ColorIlluminationItem
            {
                ColorName = "Green",
                Color = new SolidColorBrush(Color.FromRgb(0, 255, 0)),
                RedColor = 0,
                GreenColor = 255,
                BlueColor = 0,
            });
            ColorList.Add(new ColorIlluminationItem
            {
                ColorName = "Blue",
                Color = new SolidColorBrush(Color.FromRgb(0, 0, 255)),
                RedColor = 0,
                GreenColor = 0,
                BlueColor = 255,
            });
            ColorList.Add(new ColorIlluminationItem
            {
                ColorName = "Cyan",
                Color = new SolidColorBrush(Color.FromRgb(0, 255, 255)),
                RedColor = 0,
                GreenColor = 255,
                BlueColor = 255,
            });
            ColorList.Add(new ColorIlluminationItem
            {
                ColorName = "Magenta",
                Color = new SolidColorBrush(Color.FromRgb(255, 0, 255)),
                RedColor = 255,
                GreenColor = 0,
                BlueColor = 255,
            });
            ColorList.Add(new ColorIlluminationItem
            {
                ColorName = "Yellow",
                Color = new SolidColorBrush(Color.FromRgb(255, 255, 0)),
                RedColor = 255,
                GreenColor = 255,
                BlueColor = 0,
            });
            // Orange and the two entries after it use mixed channel values instead of only 0 and
            // 255. The brush arguments repeat the same three bytes as the channel properties.
            ColorList.Add(new ColorIlluminationItem
            {
                ColorName = "Orange",
                Color = new SolidColorBrush(Color.FromRgb(255, 165, 0)),
                RedColor = 255,
                GreenColor = 165,
                BlueColor = 0,
            });
            ColorList.Add(new ColorIlluminationItem
            {
                ColorName = "Pink",
                Color = new SolidColorBrush(Color.FromRgb(247, 120, 161)),
                RedColor = 247,
                GreenColor = 120,
                BlueColor = 161,
            });
            ColorList.Add(new ColorIlluminationItem
            {
                ColorName = "Violet",
                Color = new SolidColorBrush(Color.FromRgb(141, 56, 201)),
                RedColor = 141,
                GreenColor = 56,
                BlueColor = 201,
            });
            // The 2200K curve is 0 until 7:00 and rises to 100 at 7:10. It holds 100 until 7:20
            // and drops back to 0 at 7:30. It rises again from 18:30 to 100 at 19:30, holds until
            // 20:00, and falls to 0 by 21:00.
            Dynamic2200K = new List<NodesPositions>()
            {
                new NodesPositions(){Hour = 0, Minutes = 0, Value = 0 },
                new NodesPositions(){Hour = 7, Minutes = 0, Value = 0 },
                new NodesPositions(){Hour = 7, Minutes = 10, Value = 100 },
                new NodesPositions(){Hour = 7, Minutes = 20, Value = 100 },
                new NodesPositions(){Hour = 7, Minutes = 30, Value = 0 },
                new NodesPositions(){Hour = 18, Minutes = 30, Value = 0 },
                new NodesPositions(){Hour = 19, Minutes = 30, Value = 100 },
                new NodesPositions(){Hour = 20, Minutes = 0, Value = 100 },
                new NodesPositions(){Hour = 21, Minutes = 0, Value = 0 },
                new NodesPositions(){Hour = 24, Minutes = 0, Value = 0 }
            };
            // The 2700K curve reaches 100 at 7:30 and is back at 0 by 8:10. From 11:45 on, its
            // midday hold at 100 steps down to 30 between 13:00 and 14:30. It then returns to 100
            // until 18:30 and fades to 0 at 20:00.
            Dynamic2700K = new List<NodesPositions>()
            {
                new NodesPositions(){Hour = 0, Minutes = 0, Value = 0 },
                new NodesPositions(){Hour = 7, Minutes = 20, Value = 0 },
                new NodesPositions(){Hour = 7, Minutes = 30, Value = 100 },
                new NodesPositions(){Hour = 8, Minutes = 0, Value = 100 },
                new NodesPositions(){Hour = 8, Minutes = 10, Value = 0 },
                new NodesPositions(){Hour = 11, Minutes = 30, Value = 0 },
                new NodesPositions(){Hour = 11, Minutes = 45, Value = 100 },
                new NodesPositions(){Hour = 12, Minutes = 45, Value = 100 },
                new NodesPositions(){Hour = 13, Minutes = 00, Value = 30 },
                new NodesPositions(){Hour = 14, Minutes = 30, Value = 30 },
                new NodesPositions(){Hour = 15, Minutes = 00, Value = 100 },
                new NodesPositions(){Hour = 18, Minutes = 30, Value = 100 },
                new NodesPositions(){Hour = 20, Minutes = 00, Value = 0 },
                new NodesPositions(){Hour = 24, Minutes = 0, Value = 0 }
            };
            // The 6600K curve has two plateaus at 50: from 10:30 to 11:30, and from 15:00 to
            // 16:30. Its only full 100 is from 8:30 to 9:30.
            Dynamic6600K = new List<NodesPositions>()
            {
                new NodesPositions(){Hour = 0, Minutes = 0, Value = 0 },
                new NodesPositions(){Hour = 8, Minutes = 0, Value = 0 },
                new NodesPositions(){Hour = 8, Minutes = 30, Value = 100 },
                new NodesPositions(){Hour = 9, Minutes = 30, Value = 100 },
                new NodesPositions(){Hour = 10, Minutes = 30, Value = 50 },
                new NodesPositions(){Hour = 11, Minutes = 30, Value = 50 },
                new NodesPositions(){Hour = 11, Minutes = 45, Value = 0 },
                new NodesPositions(){Hour = 14, Minutes = 30, Value = 0 },
                new NodesPositions(){Hour = 15, Minutes = 00, Value = 50 },
                new NodesPositions(){Hour = 16, Minutes = 30, Value = 50 },
                new NodesPositions(){Hour = 17, Minutes = 30, Value = 0 },
                new NodesPositions(){Hour = 24, Minutes = 0, Value = 0 }
            };
            // The blue curve rises from 0 at 6:45 to 100 at 7:00 and holds until 8:00. It is back
            // at 0 by 11:00 and stays there for the rest of the day.
            DynamicBlue = new List<NodesPositions>()
            {
                new NodesPositions(){Hour = 0, Minutes = 0, Value = 0 },
                new NodesPositions(){Hour = 6, Minutes = 45, Value = 0 },
                new NodesPositions(){Hour = 7, Minutes = 0, Value = 100 },
                new NodesPositions(){Hour = 8, Minutes = 0, Value = 100 },
                new NodesPositions(){Hour = 11, Minutes = 0, Value = 0 },
                new NodesPositions(){Hour = 24, Minutes = 0, Value = 0 }
            };
            // Some neighbouring nodes share a value, such as 1175 at both 8:10 and 9:10. That
            // pairing marks a hold between two ramps, giving a flat step instead of a single peak.
            DynamicBrightness = new List<NodesPositions>()
            {
                new NodesPositions(){Hour = 0, Minutes = 0, Value = 0 },
                new NodesPositions(){Hour = 6, Minutes = 45, Value = 0 },
                new NodesPositions(){Hour = 6, Minutes = 50, Value = 25 },
                new NodesPositions(){Hour = 7, Minutes = 10, Value = 25 },
                new NodesPositions(){Hour = 7, Minutes = 20, Value = 250 },
                new NodesPositions(){Hour = 7, Minutes = 30, Value = 250 },
                new NodesPositions(){Hour = 8, Minutes = 10, Value = 1175 },
                new NodesPositions(){Hour = 9, Minutes = 10, Value = 1175 },
                new NodesPositions(){Hour = 10, Minutes = 15, Value = 300 },
                new NodesPositions(){Hour = 11, Minutes = 30, Value = 300 },
                new NodesPositions(){Hour = 12, Minutes = 30, Value = 600 },
                new NodesPositions(){Hour = 13, Minutes = 0, Value = 600 },
                new NodesPositions(){Hour = 13, Minutes = 30, Value = 200 },
                new NodesPositions(){Hour = 14, Minutes = 0, Value = 200 },
                new NodesPositions(){Hour = 15, Minutes = 0, Value = 700 },
                new NodesPositions(){Hour = 17, Minutes = 30, Value = 700 },
                new NodesPositions(){Hour = 19, Minutes = 30, Value = 275 },
                new NodesPositions(){Hour = 20, Minutes = 0, Value = 275 },
                new NodesPositions(){Hour = 21, Minutes = 0, Value = 0 },
                new NodesPositions(){Hour = 24, Minutes = 0, Value = 0 },
            };
            // The static brightness curve is a single plateau. It is 0 until 6:00, 810 from 6:30
            // to 17:00, and 0 again from 17:30.
            StaticBrightnessList = new List<NodesPositions>()
            {
                new NodesPositions(){Hour = 0, Minutes = 0, Value = 0 },
                new NodesPositions(){Hour = 6, Minutes = 0, Value = 0 },
                new NodesPositions(){Hour = 6, Minutes = 30, Value = 810 },
                new NodesPositions(){Hour = 17, Minutes = 0, Value = 810 },
                new NodesPositions(){Hour = 17, Minutes = 30, Value = 0 },
                new NodesPositions(){Hour = 24, Minutes = 0, Value = 0 },
            };
            // This curve has 19 hourly nodes from 5:00 to 23:00. It starts and ends at 1, not 0,
            // and holds 100 from 9:00 through 16:00.
            DaliTWCurve1800K = new List<NodesPositions>()
            {
                new NodesPositions(){Hour = 5, Minutes = 0, Value = 1 },
                new NodesPositions(){Hour = 6, Minutes = 0, Value = 1 },
                new NodesPositions(){Hour = 7, Minutes = 0, Value = 50 },
                new NodesPositions(){Hour = 8, Minutes = 0, Value = 91 },
                new NodesPositions(){Hour = 9, Minutes = 0, Value = 100 },
                new NodesPositions(){Hour = 10, Minutes = 0, Value = 100 },
                new NodesPositions(){Hour = 11, Minutes = 0, Value = 100 },
                new NodesPositions(){Hour = 12, Minutes = 0, Value = 100 },
                new NodesPositions(){Hour = 13, Minutes = 0, Value = 100 },
                new NodesPositions(){Hour = 14, Minutes = 0, Value = 100 },
                new NodesPositions(){Hour = 15, Minutes = 0, Value = 100 },
                new NodesPositions(){Hour = 16, Minutes = 0, Value = 100 },
                new NodesPositions(){Hour = 17, Minutes = 0, Value = 87 },
                new NodesPositions(){Hour = 18, Minutes = 0, Value = 73 },
                new NodesPositions(){Hour = 19, Minutes = 0, Value = 50 },
                new NodesPositions(){Hour = 20, Minutes = 0, Value = 27 },
                new NodesPositions(){Hour = 21, Minutes = 0, Value = 9 },
                new NodesPositions(){Hour = 22, Minutes = 0, Value = 5 },
                new NodesPositions(){Hour = 23, Minutes = 0, Value = 1 },
            };
            // This curve has the same 19 hourly times as DaliTWCurve1800K, so the two can be read
            // side by side node for node. It is 1 at 5:00 and 0 at 6:00 and 7:00. It peaks at 100
            // from 10:00 to 12:00 and is 0 from 18:00 on.
            DaliTWCurve4000K = new List<NodesPositions>()
            {
                new NodesPositions(){Hour = 5, Minutes = 0, Value = 1 },
                new NodesPositions(){Hour = 6, Minutes = 0, Value = 0 },
                new NodesPositions(){Hour = 7, Minutes = 0, Value = 0 },
                new NodesPositions(){Hour = 8, Minutes = 0, Value = 54 },
                new NodesPositions(){Hour = 9, Minutes = 0, Value = 90 },
                new NodesPositions(){Hour = 10, Minutes = 0, Value = 100 },
                new NodesPositions(){Hour = 11, Minutes = 0, Value = 100 },
                new NodesPositions(){Hour = 12, Minutes = 0, Value = 100 },
                new NodesPositions(){Hour = 13, Minutes = 0, Value = 98 },
                new NodesPositions(){Hour = 14, Minutes = 0, Value = 95 },
                new NodesPositions(){Hour = 15, Minutes = 0, Value = 86 },
                new NodesPositions(){Hour = 16, Minutes = 0, Value = 58 },
                new NodesPositions(){Hour = 17, Minutes = 0, Value = 17 },
                new NodesPositions(){Hour = 18, Minutes = 0, Value = 0 },
                new NodesPositions(){Hour = 19, Minutes = 0, Value = 0 },
                new NodesPositions(){Hour = 20, Minutes = 0, Value = 0 },
                new NodesPositions(){Hour = 21, Minutes = 0, Value = 0 },
                new NodesPositions(){Hour = 22, Minutes = 0, Value = 0 },
                new NodesPositions(){Hour = 23, Minutes = 0, Value = 0 },
            };
            // The peak value of 15040 is held from 11:00 to 13:50. The curve falls to 300 at 18:00
            // and reaches 0 at 18:15.
            EvvarixHclColor = new List<NodesPositions>()
            {
                new NodesPositions(){Hour = 0, Minutes = 0, Value = 0},
                new NodesPositions(){Hour = 6, Minutes = 0, Value = 0},
                new NodesPositions(){Hour = 6, Minutes = 30, Value = 640},
                new NodesPositions(){Hour = 7, Minutes = 0, Value = 2480},
                new NodesPositions(){Hour = 7, Minutes = 10, Value = 5120},
                new NodesPositions(){Hour = 7, Minutes = 20, Value = 2800},
                new NodesPositions(){Hour = 7, Minutes = 30, Value = 7040},
                new NodesPositions(){Hour = 8, Minutes = 20, Value = 11600},
                new NodesPositions(){Hour = 9, Minutes = 30, Value = 14000},
                new NodesPositions(){Hour = 11, Minutes = 0, Value = 15040},
                new NodesPositions(){Hour = 13, Minutes = 50, Value = 15040},
                new NodesPositions(){Hour = 15, Minutes = 40, Value = 9600},
                new NodesPositions(){Hour = 16, Minutes = 45, Value = 6000},
                new NodesPositions(){Hour = 17, Minutes = 20, Value = 3200},
                new NodesPositions(){Hour = 18, Minutes = 00, Value = 300},
                new NodesPositions(){Hour = 18, Minutes = 15, Value = 0},
                new NodesPositions(){Hour = 24, Minutes = 0, Value = 0 },
            };
            // Warm White sets only the 2200K and 2700K channels, both to 100. Neutral White sets
            // every channel to 100 except 2200K, which is 66. Cool White sets the blue and 6500K
            // channels to 100, 2700K to 1 and 2200K to 0.
            StaticLightColorProfiles = new List<ColorItem>()
            {
                new ColorItem(){LightColorName = "Warm White ~2500K", LightColorBlueproc = 0, LightColor6500Kproc = 0, LightColor2700Kproc = 100, LightColor2200Kproc = 100},
                new ColorItem(){LightColorName = "Neutral White ~4800K", LightColorBlueproc = 100, LightColor6500Kproc = 100, LightColor2700Kproc = 100, LightColor2200Kproc = 66},
                new ColorItem(){LightColorName = "Cool White ~6000K", LightColorBlueproc = 100, LightColor6500Kproc = 100, LightColor2700Kproc = 1, LightColor2200Kproc = 0},
            };
        }

    }

 
}
