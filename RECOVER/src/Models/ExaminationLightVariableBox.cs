namespace RECOVER.Models
{
    /// <summary>
    /// Holds one button's examination-light settings, with both values in the 0 to 100 range given
    /// in the property comments.
    /// </summary>
    public class ExaminationLightVariableBox
    {
        /// <summary>
        /// Gibt des Button an, von dem die Variablen gefetched werden sollen
        /// </summary>
        public int ButtonNumber { get; set; }

        /// <summary>
        /// Gibt an wie die Sättigung der Untersuchunsglampe ist
        /// Hier wird der Wert von 0 bis 100 eingegeben, der für die Untersuchungslampe steht.
        /// </summary>
        public int ExaminationLightLight { get; set; }

        /// <summary>
        /// Hier wird der wert von 0 bis 100 eingegeben, der für die Helligkeit steht.
        /// </summary>
        public int ExaminationLightValue { get; set; }

        /// <summary>
        /// Gibt den in diesem Button zu ladenden Buttonnamen an
        /// </summary>
        public string ExaminationLightValuebuttonname { get; set; }

        /// <summary>
        /// Gibt den in diesem Button zu ladenden Icon an
        /// </summary>
        public string ExaminationLightValueIcon { get; set; }

        /// <summary>
        /// Hier wird die Funktion für den Button angegeben
        /// </summary>
        public int FunctionNumber { get; set; }
        /// <summary>
        /// Unlike the bus command holder, these carry no stated range, and nothing here keeps them
        /// consistent with the 0 to 100 light and value properties.
        /// </summary>
        public int Data0 { get; set; }
        public int Data1 { get; set; }
    }
}
