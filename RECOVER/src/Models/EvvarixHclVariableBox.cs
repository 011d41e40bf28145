using System.Collections.Generic;


namespace RECOVER.Models
{
    /// <summary>
    /// Holds one button's brightness and colour curves, stored as parallel string lists.
    /// </summary>
    public class EvvarixHclVariableBox
    {
        /// <summary>
        /// Gibt des Button an, von dem die Variablen gefetched werden sollen
        /// </summary>
        public int ButtonNumber { get; set; }

        /// <summary>
        /// Brightness and colour points are separate lists. Nothing here keeps their counts equal,
        /// and either list may be null until assigned.
        /// </summary>
        public List<string> DataPointsBrithness { get; set; }

        public List<string> DataPointsColor { get; set; }

        /// <summary>
        /// Gibt den in diesem Button zu ladenden Icon an
        /// </summary>
        public string EvvarixHclIcon { get; set; }

        /// <summary>
        /// Gibt den in diesem Button zu ladenden Buttonnamen an
        /// </summary>
        public string EvvarixHclValuebuttonname { get; set; }

        /// <summary>
        /// Hier wird die Funktion für den Button angegeben
        /// </summary>
        public int FunctionNumber { get; set; }
    }
}
