using RECOVER.Infrastructure;
using System.Collections.Generic;

namespace RECOVER.Models
{
    /// <summary>
    /// Holds one button's daily routine setup: data points, options, icon and name.
    /// </summary>
    public class DayRoutineVariableBox
    {
        /// <summary>
        /// Gibt des Button an, von dem die Variablen gefetched werden sollen
        /// </summary>
        public int ButtonNumber { get; set; }
        
        /// <summary>
        /// The data points are kept as strings. Any parsing into times or values happens outside
        /// this class, and the list is null until assigned.
        /// </summary>
        public List<string> DataPoints { get; set; }

        /// <summary>
        /// Gibt den in diesem Button zu ladenden Icon an
        /// </summary>
        public string DayRoutineIcon { get; set; }

        /// <summary>
        /// Gibt den in diesem Button zu ladenden Buttonnamen an
        /// </summary>
        public string DayRoutineValuebuttonname { get; set; }

        /// <summary>
        /// Hier wird die Funktion für den Button angegeben
        /// </summary>
        public int FunctionNumber { get; set; }

        /// <summary>
        /// A plain flag. It has no effect on the other properties here.
        /// </summary>
        public bool LightSensrDependece { get; set; }

        /// <summary>
        /// Gibt an ob ein Season Profil ausgewählt wurde
        /// </summary>
        public bool Mode { get; set; }

        public DayRoutineOptions SetUpOptions { get; set; }


    }
}
