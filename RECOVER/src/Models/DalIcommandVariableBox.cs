using static RECOVER.Models.Dali;

namespace RECOVER.Models
{
    /// <summary>
    /// Holds one button's lighting-bus command setup. There are four command phases, X1, X2, Y1 and
    /// Y2, each with its own text and selected command.
    /// </summary>
    public class DalIcommandVariableBox
    {
        /// <summary>
        /// Gibt des Button an, von dem die Variablen gefetched werden sollen
        /// </summary>
        public int ButtonNumber { get; set; }

        /// <summary>
        /// Gibt den Text für Variablen-Textbox der entsprehcenden Befehlsphase an
        /// </summary>
        public string CommandX1Text { get; set; }

        /// <summary>
        /// Gibt den Text für Variablen-Textbox der entsprehcenden Befehlsphase an
        /// </summary>
        public string CommandX2Text { get; set; }

        /// <summary>
        /// Gibt den Text für Variablen-Textbox der entsprehcenden Befehlsphase an
        /// </summary>
        public string CommandY1Text { get; set; }

        /// <summary>
        /// Gibt den Text für Variablen-Textbox der entsprehcenden Befehlsphase an
        /// </summary>
        public string CommandY2Text { get; set; }

        /// <summary>
        /// Hier wird der wert von 0 bis 254 eingegeben, der für die Helligkeit steht.
        /// </summary>
        public int Data0 { get; set; }

        /// <summary>
        /// Hier wird der wert von 0 bis 254 eingegeben, der für die Farbtemperatur steht.
        /// </summary>
        public int Data1 { get; set; }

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
        /// The command chosen for phase X1. It pairs with the X1 text property; nothing in this
        /// class ties the two together.
        /// </summary>
        public Dali.DalIcommands SelectCommandX1 { get; set; }

        public Dali.DalIcommands SelectCommandX2 { get; set; }

        /// <summary>
        /// Y1 and Y2 mirror X1 and X2. Each phase is stored independently and may hold different
        /// commands.
        /// </summary>
        public Dali.DalIcommands SelectCommandY1 { get; set; }

        public Dali.DalIcommands SelectCommandY2 { get; set; }

        /// <summary>
        /// Variable, die den angewählten Empfänger speichert
        /// </summary>
        public DalIaddresses SelectedDalIaddressess { get; set; }


        /// <summary>
        /// The subaddress is stored apart from the selected address. Nothing here checks that the
        /// two belong together.
        /// </summary>
        public DalIsubaddresses SelectedDalIsubaddress { get; set; }
        
    }
}
