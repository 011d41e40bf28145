namespace RECOVER.Models
{
    /// <summary> DayRoutineReadingVariables class </summary>
    public class DayRoutineReadingVariables
    {
        #region Properties
        /// <summary> DayRoutineReadingVariables Button </summary>
        public int Button { get; set; }
        /// <summary> DayRoutineReadingVariables Bool Is dynamic </summary>
        public bool IsDynamic { get; set; }
        /// <summary> DayRoutineReadingVariables Bool Light sensor dependence program </summary>
        public bool LightSensorDependenceProgram { get; set; }
        /// <summary> DayRoutineReadingVariables Hours </summary>
        public byte[][] Hour { get; set; } = new byte[5][];
        /// <summary> DayRoutineReadingVariables Minutes </summary>
        public byte[][] Minutes { get; set; } = new byte[5][];
        /// <summary> DayRoutineReadingVariables Bool Program brightness </summary>
        public bool ProgramBrightness { get; set; }
        /// <summary> DayRoutineReadingVariables Bool Program brightness time hours readed </summary>
        public bool ProgramBrightnessTimeHoursReaded { get; set; }
        /// <summary> DayRoutineReadingVariables Bool Program brightness time minutes readed </summary>
        public bool ProgramBrightnessTimeMinutesReaded { get; set; }
        /// <summary> DayRoutineReadingVariables Bool Program brightness time values readed </summary>
        public bool ProgramBrightnessTimeValuesReaded { get; set; }
        /// <summary> DayRoutineReadingVariables Bool Program color 0 </summary>
        public bool ProgramColor0 { get; set; }
        /// <summary> DayRoutineReadingVariables Bool Program color 0 time hours readed </summary>
        public bool ProgramColor0TimeHoursReaded { get; set; }
        /// <summary> DayRoutineReadingVariables Bool Program color 0 time minutes readed </summary>
        public bool ProgramColor0TimeMinutesReaded { get; set; }
        /// <summary> DayRoutineReadingVariables Bool Program color 0 time values readed </summary>
        public bool ProgramColor0TimeValuesReaded { get; set; }
        /// <summary> DayRoutineReadingVariables Bool Program color 1 </summary>
        public bool ProgramColor1 { get; set; }
        /// <summary> DayRoutineReadingVariables Bool Program color 1 time hours readed </summary>
        public bool ProgramColor1TimeHoursReaded { get; set; }
        /// <summary> DayRoutineReadingVariables Bool Program color 1 time minutes readed </summary>
        public bool ProgramColor1TimeMinutesReaded { get; set; }
        /// <summary> DayRoutineReadingVariables Bool Program color 1 time values readed </summary>
        public bool ProgramColor1TimeValuesReaded { get; set; }
        /// <summary> DayRoutineReadingVariables Bool Program color 2 </summary>
        public bool ProgramColor2 { get; set; }
        /// <summary> DayRoutineReadingVariables Bool Program color 2 time hours readed </summary>
        public bool ProgramColor2TimeHoursReaded { get; set; } = false;
        /// <summary> DayRoutineReadingVariables Bool Program color 2 time minutes readed </summary>
        public bool ProgramColor2TimeMinutesReaded { get; set; } = false;
        /// <summary> DayRoutineReadingVariables Bool Program color 2 time values readed </summary>
        public bool ProgramColor2TimeValuesReaded { get; set; } = false;
        /// <summary> DayRoutineReadingVariables Bool Program color 3 </summary>
        public bool ProgramColor3 { get; set; }
        /// <summary> DayRoutineReadingVariables Bool Program color 3 time hours readed </summary>
        public bool ProgramColor3TimeHoursReaded { get; set; } = false;
        /// <summary> DayRoutineReadingVariables Bool Program color 3 time minutes readed </summary>
        public bool ProgramColor3TimeMinutesReaded { get; set; } = false;
        /// <summary> DayRoutineReadingVariables Bool Program color 3 time values readed </summary>
        public bool ProgramColor3TimeValuesReaded { get; set; } = false;
        /// <summary> DayRoutineReadingVariables Bool Program enabled </summary>
        public bool Programenabled { get; set; }
        /// <summary> DayRoutineReadingVariables Values </summary>
        public byte[][] Value { get; set; } = new byte[5][];
        #endregion
    }
}
