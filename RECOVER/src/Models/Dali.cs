using System.Collections.Generic;
using System.Linq;

namespace RECOVER.Models
{
    /// <summary>
    /// DALI (IEC 62386-102) addresses and commands a button can send. An address value is the
    /// address byte of a direct arc power frame: broadcast 0xFE, group g 0x80 | g &lt;&lt; 1, short
    /// address a a &lt;&lt; 1. A command value is 0x100 | opcode (selector bit set: the second byte is
    /// a command); 0 marks direct arc power, which takes a level from 0 to 254.
    /// </summary>
    public static class Dali
    {
        public class DalIcommands
        {
            public string DalIcommandName { get; set; }
            public int DalIsubaddressValue { get; set; }
        }

        public class DalIaddresses
        {
            public string DalIaddressName { get; set; }
            public List<DalIsubaddresses> DalIsubaddress { get; set; }
        }

        public class DalIsubaddresses
        {
            public string DalUsubaddressName { get; set; }
            public int DalIsubaddressValue { get; set; }
        }

        /// <summary> Commands of the short-press phases X1 and X2 </summary>
        public static List<DalIcommands> Xsource { get; } = new List<DalIcommands>
        {
            Command("Direct arc power", -1),
            Command("Off", 0x00),
            Command("Up", 0x01),
            Command("Down", 0x02),
            Command("Step up", 0x03),
            Command("Step down", 0x04),
            Command("Recall max level", 0x05),
            Command("Recall min level", 0x06),
            Command("Step down and off", 0x07),
            Command("On and step up", 0x08),
            Command("Go to last active level", 0x0A)
        }.Concat(Enumerable.Range(0, 16).Select(scene => Command("Go to scene " + scene, 0x10 + scene))).ToList();

        /// <summary> Commands of the long-press phase Y1 (while held) </summary>
        public static List<DalIcommands> Y1Source { get; } = new List<DalIcommands>
        {
            Command("Up", 0x01),
            Command("Down", 0x02),
            Command("Step up", 0x03),
            Command("Step down", 0x04),
            Command("On and step up", 0x08),
            Command("Step down and off", 0x07),
            Command("Direct arc power", -1)
        };

        /// <summary> Commands of the long-press phase Y2 (on release); none takes a value </summary>
        public static List<DalIcommands> Y2Source { get; } = new List<DalIcommands>
        {
            Command("Down", 0x02),
            Command("Up", 0x01),
            Command("Step down", 0x04),
            Command("Step up", 0x03),
            Command("Off", 0x00),
            Command("Recall max level", 0x05),
            Command("Recall min level", 0x06)
        };

        /// <summary> Broadcast, the 16 groups and the 64 short addresses </summary>
        public static List<DalIaddresses> DalIaddressess { get; } = new List<DalIaddresses>
        {
            new DalIaddresses
            {
                DalIaddressName = "Broadcast",
                DalIsubaddress = new List<DalIsubaddresses> { new DalIsubaddresses { DalUsubaddressName = "All", DalIsubaddressValue = 0xFE } }
            },
            new DalIaddresses { DalIaddressName = "Group", DalIsubaddress = Numbered(16, g => 0x80 | g << 1) },
            new DalIaddresses { DalIaddressName = "Short address", DalIsubaddress = Numbered(64, a => a << 1) }
        };

        /// <summary> Every group and short address as one list, for the tunable-white channels; the
        /// last two (groups 14 and 15) are the defaults of warm and cold white </summary>
        public static List<DalIsubaddresses> DaliDAPCAddressessCollected { get; } =
            DalIaddressess[2].DalIsubaddress
                .Select(s => new DalIsubaddresses { DalUsubaddressName = "Short address " + s.DalUsubaddressName, DalIsubaddressValue = s.DalIsubaddressValue })
                .Concat(DalIaddressess[1].DalIsubaddress
                    .Select(s => new DalIsubaddresses { DalUsubaddressName = "Group " + s.DalUsubaddressName, DalIsubaddressValue = s.DalIsubaddressValue }))
                .ToList();

        private static DalIcommands Command(string name, int opcode)
        {
            return new DalIcommands { DalIcommandName = name, DalIsubaddressValue = opcode < 0 ? 0 : 0x100 | opcode };
        }

        private static List<DalIsubaddresses> Numbered(int count, System.Func<int, int> value)
        {
            return Enumerable.Range(0, count)
                .Select(n => new DalIsubaddresses { DalUsubaddressName = n.ToString(), DalIsubaddressValue = value(n) })
                .ToList();
        }
    }
}
