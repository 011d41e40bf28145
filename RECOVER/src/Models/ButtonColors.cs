namespace RECOVER.Models
{
    /// <summary> ButtonColors class </summary>
    public class ButtonColors
    {
        #region Properties
        /// <summary> ButtonColors Brightness LED active colors blue </summary>
        public byte LedColorActiveBrightBlue { get; set; }
        /// <summary> ButtonColors Brightness LED active colors green </summary>
        public byte LedColorActiveBrightGreen { get; set; }
        /// <summary> ButtonColors Brightness LED active colors red </summary>
        public byte LedColorActiveBrightRed { get; set; }
        /// <summary> ButtonColors Brightness LED active dark colors blue </summary>
        public byte LedColorActiveDarkBlue { get; set; }
        /// <summary> ButtonColors Brightness LED active dark colors green </summary>
        public byte LedColorActiveDarkGreen { get; set; }
        /// <summary> ButtonColors Brightness LED active dark colors red </summary>
        public byte LedColorActiveDarkRed { get; set; }
        /// <summary> ButtonColors Brightness LED standby colors blue </summary>
        public byte LedColorStandbyBrightBlue { get; set; }
        /// <summary> ButtonColors Brightness LED standby colors green </summary>
        public byte LedColorStandbyBrightGreen { get; set; }
        /// <summary> ButtonColors Brightness LED standby colors red </summary>
        public byte LedColorStandbyBrightRed { get; set; }
        /// <summary> ButtonColors Brightness LED standby dark colors blue </summary>
        public byte LedColorStandbyDarkBlue { get; set; }
        /// <summary> ButtonColors Brightness LED standby dark colors green </summary>
        public byte LedColorStandbyDarkGreen { get; set; }
        /// <summary> ButtonColors Brightness LED standby dark colors red </summary>
        public byte LedColorStandbyDarkRed { get; set; }
        #endregion
    }
}
