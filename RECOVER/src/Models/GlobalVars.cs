using System.IO;
using System.Reflection;
using System.Windows.Media;

namespace RECOVER.Models
{
    /// <summary> GlobalVars class </summary>
    public static class GlobalVars
    {
        #region Static Properties
        /// <summary> Colors of the brightness diagram background 1 </summary>
        public static Color BrightnessDiagramBackgroundBottom { get; } = Color.FromRgb(80, 80, 80);
        /// <summary> Colors of the brightness diagram background 2 </summary>
        public static double BrightnessDiagramBackgroundOpacity { get; } = 0.2;
        /// <summary> Colors of the brightness diagram background 3 </summary>
        public static Color BrightnessDiagramBackgroundTop { get; } = Color.FromRgb(255, 255, 255);
        /// <summary> Colors of the Kelvin diagram background 1 </summary>
        public static Color KelvinDiagramBackgroundBottom { get; } = Color.FromRgb(160, 160, 160);
        /// <summary> Colors of the Kelvin diagram background 2 </summary>
        public static double KelvinDiagramBackgroundOpacity { get; } = 0.5;
        /// <summary> Colors of the Kelvin diagram background 3 </summary>
        public static Color KelvinDiagramBackgroundTop { get; } = Color.FromRgb(255, 255, 255);
        /// <summary> Colors of the percent 2200K diagram background 1 </summary>
        public static Color Percent2200DiagramBackgroundBottom { get; } = Color.FromRgb(255, 204, 153);
        /// <summary> Colors of the percent 2200K diagram background 2 </summary>
        public static double Percent2200DiagramBackgroundOpacity { get; } = 0.2;
        /// <summary> Colors of the percent 2200K diagram background 3 </summary>
        public static Color Percent2200DiagramBackgroundTop { get; } = Color.FromRgb(255, 204, 153);
        /// <summary> Colors of the percent 2700K diagram background 1 </summary>
        public static Color Percent2700DiagramBackgroundBottom { get; } = Color.FromRgb(255, 255, 204);
        /// <summary> Colors of the percent 2700K diagram background 2 </summary>
        public static double Percent2700DiagramBackgroundOpacity { get; } = 0.2;
        /// <summary> Colors of the percent 2700K diagram background 3 </summary>
        public static Color Percent2700DiagramBackgroundTop { get; } = Color.FromRgb(255, 255, 204);
        /// <summary> Colors of the percent 6600K diagram background 1 </summary>
        public static Color Percent6600DiagramBackgroundBottom { get; } = Color.FromRgb(102, 178, 255);
        /// <summary> Colors of the percent 6600K diagram background 2 </summary>
        public static double Percent6600DiagramBackgroundOpacity { get; } = 0.05;
        /// <summary> Colors of the percent 6600K diagram background 3 </summary>
        public static Color Percent6600DiagramBackgroundTop { get; } = Color.FromRgb(102, 178, 255);
        /// <summary> Colors of the percent blue diagram background 1 </summary>
        public static Color PercentBlueDiagramBackgroundBottom { get; } = Color.FromRgb(204, 204, 255);
        /// <summary> Colors of the percent blue diagram background 2 </summary>
        public static double PercentBlueDiagramBackgroundOpacity { get; } = 0.3;
        /// <summary> Colors of the percent blue diagram background 3 </summary>
        public static Color PercentBlueDiagramBackgroundTop { get; } = Color.FromRgb(204, 204, 255);
        /// <summary> Colors of the selected button </summary>
        public static SolidColorBrush SelectedButtonColorBrush { get; } = new SolidColorBrush(Color.FromRgb(200, 20, 20));
        /// <summary> Colors of the active button </summary>
        public static SolidColorBrush ActiveButtonColorBrush { get; } = new SolidColorBrush(Color.FromRgb(154, 21, 200));
        /// <summary> Colors of the active button spring</summary>
        public static SolidColorBrush ActiveButtonColorBrushSpring { get; } = new SolidColorBrush(Color.FromRgb(255, 255, 0));
        /// <summary> Colors of the active button summer</summary>
        public static SolidColorBrush ActiveButtonColorBrushSommer { get; } = new SolidColorBrush(Color.FromRgb(255, 102, 0));
        /// <summary> Colors of the active button transient between winter and spring</summary>
        public static SolidColorBrush ActiveButtonColorBrushBefSpring { get; } = new SolidColorBrush(Color.FromRgb(51, 204, 51));
        /// <summary> Colors of the active button winter</summary>
        public static SolidColorBrush ActiveButtonColorBrushWinter { get; } = new SolidColorBrush(Color.FromRgb(51, 153, 255));

        /// <summary> Path to the buttons icon </summary>
        public static string ButtonIconSourcePath { get; } = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\Resources\\ico\\";
        /// <summary> Path to the configurations </summary>
        public static string ConfigurationSourcePath { get; } = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\Configurations\\";
        /// <summary> Colors of the inactive button </summary>
        public static SolidColorBrush InactiveButtonColorBrush { get; } = new SolidColorBrush(Color.FromRgb(176, 196, 253));

        /// <summary>
        /// Background of an inactive button, plain white.
        /// </summary>
        public static SolidColorBrush InactiveButtonBackground { get; } = new SolidColorBrush(Color.FromRgb(255, 255, 255));
        /// <summary>
        /// Background of an active button, light grey, so it stands apart from the white inactive
        /// background.
        /// </summary>
        public static SolidColorBrush ActiveButtonBackground { get; } = new SolidColorBrush(Color.FromRgb(215,215,215));

        /// <summary> Language flag icons path </summary>
        public static string LanguageFlagIcon { get; } = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\Resources\\lang\\";
        /// <summary> Limit of the dali commands </summary>
        public static int LimitDaliCommand { get; } = 4;
        /// <summary> Limit of the day routines </summary>
        public static int LimitDayRoutine { get; } = 4;
        /// <summary> Limit of the examination lights </summary>
        public static int LimitExaminationLight { get; } = 4;
        /// <summary> Path of the profiles </summary>
        public static string ProfileSourcePath { get; } = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\Profiles\\";
        /// <summary> Path of the program </summary>
        public static string ProgramSourcePath { get; } = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
        /// <summary> Path of the resources </summary>
        public static string ResourceSourcePath { get; } = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\Resources";
        #endregion

        #region Properties

        /// <summary> Bool if the configuration is an admin configuration </summary>
        public static bool Admin { get; set; } = false;
        /// <summary> Bool if the log is activ </summary>
        public static bool Logging { get; set; } = false;
        #endregion
    }
}
