/*
 * Holds the day-routine byte arrays as one configuration object. It has a brightness trio and, for
 * each of four programs numbered 0 to 3, a TimeH, TimeM and ValueY array for each of Color0 to
 * Color3, plus one GeneralConfigSettings array. Every property passes straight through to a
 * private backing field that starts as null, because the empty constructor assigns nothing. Reads
 * of an unset property fall back to one of two shared static arrays: a 64-byte all-zero array for
 * the timing and value arrays, and a fixed 15-byte array for the four GeneralConfigSettings
 * properties. No property checks length or content, so callers decide the sizes they store.
 */
namespace RECOVER.Models
{
    /// <summary>
    /// Class for USB configuration settings, including Day Routine parameters.
    /// </summary>
    public class Usbconfiguration
    {
        // Day Routine Properties
        public byte[] DayRoutineBrightnessTimeH
        {
            // The null-coalescing read means this property never returns null. Before any
            // assignment, or after null is assigned, it returns DefaultEmpty, which is 64 zero
            // bytes because sizeof(byte) is 1 and 1 * 64 = 64.
            get { return _dayRoutineBrightnessTimeH ?? DefaultEmpty; }
            // The array reference is stored as given, with no copy and no length check. Later
            // writes into the caller's array therefore show up here, and assigning null switches
            // the getter back to DefaultEmpty.
            set { _dayRoutineBrightnessTimeH = value; }
        }

        /// <summary>
        /// This property uses the same fallback instance as every other timing and value property.
        /// By content alone, a reader cannot tell an unset property from one that was set to 64
        /// zero bytes.
        /// </summary>
        public byte[] DayRoutineBrightnessTimeM
        {
            // DefaultEmpty is a single static instance. Writing into the array returned here while
            // the field is null changes the fallback seen by every Usbconfiguration object and
            // every property that uses it.
            get { return _dayRoutineBrightnessTimeM ?? DefaultEmpty; }
            set { _dayRoutineBrightnessTimeM = value; }
        }

        /// <summary>
        /// ValueY completes the brightness trio of TimeH, TimeM and ValueY. The three are separate
        /// arrays and nothing here ties their lengths together, so index i in one need not exist in
        /// another.
        /// </summary>
        public byte[] DayRoutineBrightnessValueY
        {
            get { return _dayRoutineBrightnessValueY ?? DefaultEmpty; }
            set { _dayRoutineBrightnessValueY = value; }
        }

        /// <summary>
        /// The program-color properties are named Program{p}Color{c}{part}, with p and c each from
        /// 0 to 3 and part one of TimeH, TimeM or ValueY. That gives 4 × 4 × 3 = 48 arrays, plus
        /// four GeneralConfigSettings arrays, 52 per object besides the brightness trio.
        /// </summary>
        public byte[] DayRoutineProgram0Color0TimeH
        {
            get { return _dayRoutineProgram0Color0TimeH ?? DefaultEmpty; }
            set { _dayRoutineProgram0Color0TimeH = value; }
        }

        public byte[] DayRoutineProgram0Color0TimeM
        {
            get { return _dayRoutineProgram0Color0TimeM ?? DefaultEmpty; }
            set { _dayRoutineProgram0Color0TimeM = value; }
        }

        /// <summary>
        /// Example: with nothing assigned, DayRoutineProgram0Color0ValueY.Length is 64. After
        /// assigning new byte[] { 5, 6 } it is 2, and after assigning null it is 64 again.
        /// </summary>
        public byte[] DayRoutineProgram0Color0ValueY
        {
            get { return _dayRoutineProgram0Color0ValueY ?? DefaultEmpty; }
            set { _dayRoutineProgram0Color0ValueY = value; }
        }

        public byte[] DayRoutineProgram0Color1TimeH
        {
            get { return _dayRoutineProgram0Color1TimeH ?? DefaultEmpty; }
            set { _dayRoutineProgram0Color1TimeH = value; }
        }

        public byte[] DayRoutineProgram0Color1TimeM
        {
            get { return _dayRoutineProgram0Color1TimeM ?? DefaultEmpty; }
            set { _dayRoutineProgram0Color1TimeM = value; }
        }

        public byte[] DayRoutineProgram0Color1ValueY
        {
            get { return _dayRoutineProgram0Color1ValueY ?? DefaultEmpty; }
            set { _dayRoutineProgram0Color1ValueY = value; }
        }

        public byte[] DayRoutineProgram0Color2TimeH
        {
            get { return _dayRoutineProgram0Color2TimeH ?? DefaultEmpty; }
            set { _dayRoutineProgram0Color2TimeH = value; }
        }

        public byte[] DayRoutineProgram0Color2TimeM
        {
            get { return _dayRoutineProgram0Color2TimeM ?? DefaultEmpty; }
            set { _dayRoutineProgram0Color2TimeM = value; }
        }

        public byte[] DayRoutineProgram0Color2ValueY
        {
            get { return _dayRoutineProgram0Color2ValueY ?? DefaultEmpty; }
            set { _dayRoutineProgram0Color2ValueY = value; }
        }

        /// <summary>
        /// Color3 is the last color slot of each program, and there is no Color4 property, so each
        /// program here has four colors.
        /// </summary>
        public byte[] DayRoutineProgram0Color3TimeH
        {
            get { return _dayRoutineProgram0Color3TimeH ?? DefaultEmpty; }
            set { _dayRoutineProgram0Color3TimeH = value; }
        }

        public byte[] DayRoutineProgram0Color3TimeM
        {
            get { return _dayRoutineProgram0Color3TimeM ?? DefaultEmpty; }
            set { _dayRoutineProgram0Color3TimeM = value; }
        }

        public byte[] DayRoutineProgram0Color3ValueY
        {
            get { return _dayRoutineProgram0Color3ValueY ?? DefaultEmpty; }
            set { _dayRoutineProgram0Color3ValueY = value; }
        }

        /// <summary>
        /// The four GeneralConfigSettings properties fall back to
        /// DayRoutineProgramGeneralConfigSettings, a 15-byte array with nonzero content, not to
        /// DefaultEmpty. An unset program therefore reads as that fixed default rather than as
        /// zeros.
        /// </summary>
        public byte[] DayRoutineProgram0GeneralConfigSettings
        {
            get { return _dayRoutineProgram0GeneralConfigSettings ?? DayRoutineProgramGeneralConfigSettings; }
            // Assigning here affects only program 0. Programs 1 to 3 keep their own backing fields
            // and still read the shared default until they are assigned.
            set { _dayRoutineProgram0GeneralConfigSettings = value; }
        }

        /// <summary>
        /// Program 1 repeats program 0's layout field for field. Copying a program means assigning
        /// its twelve color arrays and its GeneralConfigSettings one by one.
        /// </summary>
        public byte[] DayRoutineProgram1Color0TimeH
        {
            get { return _dayRoutineProgram1Color0TimeH ?? DefaultEmpty; }
            set { _dayRoutineProgram1Color0TimeH = value; }
        }

        public byte[] DayRoutineProgram1Color0TimeM
        {
            get { return _dayRoutineProgram1Color0TimeM ?? DefaultEmpty; }
            set { _dayRoutineProgram1Color0TimeM = value; }
        }

        public byte[] DayRoutineProgram1Color0ValueY
        {
            get { return _dayRoutineProgram1Color0ValueY ?? DefaultEmpty; }
            set { _dayRoutineProgram1Color0ValueY = value; }
        }

        public byte[] DayRoutineProgram1Color1TimeH
        {
            get { return _dayRoutineProgram1Color1TimeH ?? DefaultEmpty; }
            set { _dayRoutineProgram1Color1TimeH = value; }
        }

        public byte[] DayRoutineProgram1Color1TimeM
        {
            get { return _dayRoutineProgram1Color1TimeM ?? DefaultEmpty; }
            set { _dayRoutineProgram1Color1TimeM = value; }
        }

        public byte[] DayRoutineProgram1Color1ValueY
        {
            get { return _dayRoutineProgram1Color1ValueY ?? DefaultEmpty; }
            set { _dayRoutineProgram1Color1ValueY = value; }
        }

        public byte[] DayRoutineProgram1Color2TimeH
        {
            get { return _dayRoutineProgram1Color2TimeH ?? DefaultEmpty; }
            set { _dayRoutineProgram1Color2TimeH = value; }
        }

        public byte[] DayRoutineProgram1Color2TimeM
        {
            get { return _dayRoutineProgram1Color2TimeM ?? DefaultEmpty; }
            set { _dayRoutineProgram1Color2TimeM = value; }
        }

        public byte[] DayRoutineProgram1Color2ValueY
        {
            get { return _dayRoutineProgram1Color2ValueY ?? DefaultEmpty; }
            set { _dayRoutineProgram1Color2ValueY = value; }
        }

        public byte[] DayRoutineProgram1Color3TimeH
        {
            get { return _dayRoutineProgram1Color3TimeH ?? DefaultEmpty; }
            set { _dayRoutineProgram1Color3TimeH = value; }
        }

        public byte[] DayRoutineProgram1Color3TimeM
        {
            get { return _dayRoutineProgram1Color3TimeM ?? DefaultEmpty; }
            set { _dayRoutineProgram1Color3TimeM = value; }
        }

        public byte[] DayRoutineProgram1Color3ValueY
        {
            get { return _dayRoutineProgram1Color3ValueY ?? DefaultEmpty; }
            set { _dayRoutineProgram1Color3ValueY = value; }
        }

        public byte[] DayRoutineProgram1GeneralConfigSettings
        {
            // All four GeneralConfigSettings getters return the same static default instance. Two
            // unset programs therefore read the very same array object, and a write into it
            // through one program shows up in the others.
            get { return _dayRoutineProgram1GeneralConfigSettings ?? DayRoutineProgramGeneralConfigSettings; }
            set { _dayRoutineProgram1GeneralConfigSettings = value; }
        }

        /// <summary>
        /// As elsewhere in program 2, reading any of these properties on a fresh object yields the
        /// shared 64-byte zero array, so no array is allocated per read.
        /// </summary>
        public byte[] DayRoutineProgram2Color0TimeH
        {
            get { return _dayRoutineProgram2Color0TimeH ?? DefaultEmpty; }
            set { _dayRoutineProgram2Color0TimeH = value; }
        }

        public byte[] DayRoutineProgram2Color0TimeM
        {
            get { return _dayRoutineProgram2Color0TimeM ?? DefaultEmpty; }
            set { _dayRoutineProgram2Color0TimeM = value; }
        }

        public byte[] DayRoutineProgram2Color0ValueY
        {
            get { return _dayRoutineProgram2Color0ValueY ?? DefaultEmpty; }
            set { _dayRoutineProgram2Color0ValueY = value; }
        }

        public byte[] DayRoutineProgram2Color1TimeH
        {
            get { return _dayRoutineProgram2Color1TimeH ?? DefaultEmpty; }
            set { _dayRoutineProgram2Color1TimeH = value; }
        }

        public byte[] DayRoutineProgram2Color1TimeM
        {
            get { return _dayRoutineProgram2Color1TimeM ?? DefaultEmpty; }
            set { _dayRoutineProgram2Color1TimeM = value; }
        }

        public byte[] DayRoutineProgram2Color1ValueY
        {
            get { return _dayRoutineProgram2Color1ValueY ?? DefaultEmpty; }
            set { _dayRoutineProgram2Color1ValueY = value; }
        }

        public byte[] DayRoutineProgram2Color2TimeH
        {
            get { return _dayRoutineProgram2Color2TimeH ?? DefaultEmpty; }
            set { _dayRoutineProgram2Color2TimeH = value; }
        }

        public byte[] DayRoutineProgram2Color2TimeM
        {
            get { return _dayRoutineProgram2Color2TimeM ?? DefaultEmpty; }
            set { _dayRoutineProgram2Color2TimeM = value; }
        }

        public byte[] DayRoutineProgram2Color2ValueY
        {
            get { return _dayRoutineProgram2Color2ValueY ?? DefaultEmpty; }
            set { _dayRoutineProgram2Color2ValueY = value; }
        }

        public byte[] DayRoutineProgram2Color3TimeH
        {
            get { return _dayRoutineProgram2Color3TimeH ?? DefaultEmpty; }
            set { _dayRoutineProgram2Color3TimeH = value; }
        }

        public byte[] DayRoutineProgram2Color3TimeM
        {
            get { return _dayRoutineProgram2Color3TimeM ?? DefaultEmpty; }
            set { _dayRoutineProgram2Color3TimeM = value; }
        }

        public byte[] DayRoutineProgram2Color3ValueY
        {
            get { return _dayRoutineProgram2Color3ValueY ?? DefaultEmpty; }
            set { _dayRoutineProgram2Color3ValueY = value; }
        }

        public byte[] DayRoutineProgram2GeneralConfigSettings
        {
            get { return _dayRoutineProgram2GeneralConfigSettings ?? DayRoutineProgramGeneralConfigSettings; }
            set { _dayRoutineProgram2GeneralConfigSettings = value; }
        }

        /// <summary>
        /// Program 3 has the highest program index here, giving four programs numbered 0 to 3.
        /// </summary>
        public byte[] DayRoutineProgram3Color0TimeH
        {
            get { return _dayRoutineProgram3Color0TimeH ?? DefaultEmpty; }
            set { _dayRoutineProgram3Color0TimeH = value; }
        }

        public byte[] DayRoutineProgram3Color0TimeM
        {
            get { return _dayRoutineProgram3Color0TimeM ?? DefaultEmpty; }
            set { _dayRoutineProgram3Color0TimeM = value; }
        }

        public byte[] DayRoutineProgram3Color0ValueY
        {
            get { return _dayRoutineProgram3Color0ValueY ?? DefaultEmpty; }
            set { _dayRoutineProgram3Color0ValueY = value; }
        }

        public byte[] DayRoutineProgram3Color1TimeH
        {
            get { return _dayRoutineProgram3Color1TimeH ?? DefaultEmpty; }
            set { _dayRoutineProgram3Color1TimeH = value; }
        }

        public byte[] DayRoutineProgram3Color1TimeM
        {
            get { return _dayRoutineProgram3Color1TimeM ?? DefaultEmpty; }
            set { _dayRoutineProgram3Color1TimeM = value; }
        }

        public byte[] DayRoutineProgram3Color1ValueY
        {
            get { return _dayRoutineProgram3Color1ValueY ?? DefaultEmpty; }
            set { _dayRoutineProgram3Color1ValueY = value; }
        }

        public byte[] DayRoutineProgram3Color2TimeH
        {
            get { return _dayRoutineProgram3Color2TimeH ?? DefaultEmpty; }
            set { _dayRoutineProgram3Color2TimeH = value; }
        }

        public byte[] DayRoutineProgram3Color2TimeM
        {
            get { return _dayRoutineProgram3Color2TimeM ?? DefaultEmpty; }
            set { _dayRoutineProgram3Color2TimeM = value; }
        }

        public byte[] DayRoutineProgram3Color2ValueY
        {
            get { return _dayRoutineProgram3Color2ValueY ?? DefaultEmpty; }
            set { _dayRoutineProgram3Color2ValueY = value; }
        }

        public byte[] DayRoutineProgram3Color3TimeH
        {
            get { return _dayRoutineProgram3Color3TimeH ?? DefaultEmpty; }
            set { _dayRoutineProgram3Color3TimeH = value; }
        }

        public byte[] DayRoutineProgram3Color3TimeM
        {
            get { return _dayRoutineProgram3Color3TimeM ?? DefaultEmpty; }
            set { _dayRoutineProgram3Color3TimeM = value; }
        }

        public byte[] DayRoutineProgram3Color3ValueY
        {
            get { return _dayRoutineProgram3Color3ValueY ?? DefaultEmpty; }
            set { _dayRoutineProgram3Color3ValueY = value; }
        }

        public byte[] DayRoutineProgram3GeneralConfigSettings
        {
            // This getter uses the same 15-byte fallback as the GeneralConfigSettings getters of
            // programs 0 to 2.
            get { return _dayRoutineProgram3GeneralConfigSettings ?? DayRoutineProgramGeneralConfigSettings; }
            set { _dayRoutineProgram3GeneralConfigSettings = value; }
        }

        /// <summary>
        /// Constructor for Usbconfiguration.
        /// </summary>
        public Usbconfiguration() { }

        // Backing fields
        private byte[] _dayRoutineBrightnessTimeH;
        /// <summary>
        /// The empty constructor never initializes these backing fields, so each starts as null,
        /// and null is what tells the matching getter to use a default. Assigning a property writes
        /// only its own field.
        /// </summary>
        private byte[] _dayRoutineBrightnessTimeM;
        private byte[] _dayRoutineBrightnessValueY;
        private byte[] _dayRoutineProgram0Color0TimeH;
        private byte[] _dayRoutineProgram0Color0TimeM;
        private byte[] _dayRoutineProgram0Color0ValueY;
        private byte[] _dayRoutineProgram0Color1TimeH;
        private byte[] _dayRoutineProgram0Color1TimeM;
        private byte[] _dayRoutineProgram0Color1ValueY;
        private byte[] _dayRoutineProgram0Color2TimeH;
        private byte[] _dayRoutineProgram0Color2TimeM;
        private byte[] _dayRoutineProgram0Color2ValueY;
        private byte[] _dayRoutineProgram0Color3TimeH;
        private byte[] _dayRoutineProgram0Color3TimeM;
        private byte[] _dayRoutineProgram0Color3ValueY;
        /// <summary>
        /// Null here makes DayRoutineProgram0GeneralConfigSettings return the 15-byte default
        /// instead of the 64-byte zero array.
        /// </summary>
        private byte[] _dayRoutineProgram0GeneralConfigSettings;
        private byte[] _dayRoutineProgram1Color0TimeH;
        private byte[] _dayRoutineProgram1Color0TimeM;
        private byte[] _dayRoutineProgram1Color0ValueY;
        private byte[] _dayRoutineProgram1Color1TimeH;
        private byte[] _dayRoutineProgram1Color1TimeM;
        private byte[] _dayRoutineProgram1Color1ValueY;
        private byte[] _dayRoutineProgram1Color2TimeH;
        private byte[] _dayRoutineProgram1Color2TimeM;
        private byte[] _dayRoutineProgram1Color2ValueY;
        private byte[] _dayRoutineProgram1Color3TimeH;
        private byte[] _dayRoutineProgram1Color3TimeM;
        private byte[] _dayRoutineProgram1Color3ValueY;
        private byte[] _dayRoutineProgram1GeneralConfigSettings;
        private byte[] _dayRoutineProgram2Color0TimeH;
        private byte[] _dayRoutineProgram2Color0TimeM;
        private byte[] _dayRoutineProgram2Color0ValueY;
        private byte[] _dayRoutineProgram2Color1TimeH;
        private byte[] _dayRoutineProgram2Color1TimeM;
        private byte[] _dayRoutineProgram2Color1ValueY;
        private byte[] _dayRoutineProgram2Color2TimeH;
        private byte[] _dayRoutineProgram2Color2TimeM;
        private byte[] _dayRoutineProgram2Color2ValueY;
        private byte[] _dayRoutineProgram2Color3TimeH;
        private byte[] _dayRoutineProgram2Color3TimeM;
        private byte[] _dayRoutineProgram2Color3ValueY;
        private byte[] _dayRoutineProgram2GeneralConfigSettings;
        private byte[] _dayRoutineProgram3Color0TimeH;
        private byte[] _dayRoutineProgram3Color0TimeM;
        private byte[] _dayRoutineProgram3Color0ValueY;
        private byte[] _dayRoutineProgram3Color1TimeH;
        private byte[] _dayRoutineProgram3Color1TimeM;
        private byte[] _dayRoutineProgram3Color1ValueY;
        private byte[] _dayRoutineProgram3Color2TimeH;
        private byte[] _dayRoutineProgram3Color2TimeM;
        private byte[] _dayRoutineProgram3Color2ValueY;
        private byte[] _dayRoutineProgram3Color3TimeH;
        private byte[] _dayRoutineProgram3Color3TimeM;
        private byte[] _dayRoutineProgram3Color3ValueY;
        /// <summary>
        /// This is the last backing field. The two static default arrays declared after it are
        /// initialized when the type is first used, before any getter can read them.
        /// </summary>
        private byte[] _dayRoutineProgram3GeneralConfigSettings;

        // Default values for settings
        private static readonly byte[] DayRoutineProgramGeneralConfigSettings = { 0x11, 0x20, 0x10, 0x00, 0x01, 0x01, 0x01, 0x01, 0x01, 0x01, 0x80, 0x82, 0x84, 0x86, 0x02 };

        // Static default empty byte array
        private static readonly byte[] DefaultEmpty = new byte[sizeof(byte) * 64];
    }
}
