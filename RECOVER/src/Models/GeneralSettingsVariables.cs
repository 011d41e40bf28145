namespace RECOVER.Models
{
    /// <summary> GeneralSettingsVariables class </summary>
    public class GeneralSettingsVariables
    {
        #region Properties
        /// <summary> GeneralSettingsVariables Dali icommand button selected item </summary>
        public int[] DalIcommandButtonSelectedItem = new int[6];
        /// <summary> GeneralSettingsVariables Examination lights button selected item </summary>
        public int[] ExaminationLightButtonSelectedItem = new int[6];
        #endregion 
    }
}
