/*
 * Builds the two day curves of the human-centric lighting command. The brightness diagram starts
 * as a flat 100 line across the full 1200-wide area. The colour diagram is seeded from the points
 * in GlobalList.EvvarixHclColor. Both diagrams get the same size and background through
 * NewDiagram, and each is sorted once all its nodes are in.
 */
using System.Reflection;
using System.Resources;
using System.Windows.Media;
using DayRoutine;
using RECOVER.Infrastructure;
using RECOVER.Models;

namespace RECOVER.ViewModels.ConfigurationWindowContent.ButtonCommandContent
{
    /// <summary>
    /// Human-centric lighting: a brightness curve and a colour-temperature curve over the day. The
    /// colour axis is drawn from 16000 K at the bottom (nodes carry yOffset 16000).
    /// </summary>
    public class EvvarixHclViewModel : ButtonCommandViewModelBase
    {
        private const int AreaWidth = 1200;
        private const int AreaHeight = 140;

        public EvvarixHclViewModel()
        {
            // The label comes from the localised resources in the current culture, so the combo
            // box name and the button function name are always the same text.
            var resmgr = new ResourceManager("RECOVER.Languages.Language", Assembly.GetExecutingAssembly());
            var evvarixHcl = resmgr.GetString("EvvarixHcl", TranslationSource.Instance.CurrentCulture);
            NameComboBox = evvarixHcl;
            ButtonFunctionName = evvarixHcl;
            AvailableCommand = AvailableCommands.EvvarixHcl;

            // Two nodes at x 0 and x AreaWidth with the same converted y make the curve start as a
            // flat 100 % line over the whole day.
            EvvarixBrithness = NewDiagram(TypeOfYData.Percent, "Brightness (%)");
            EvvarixBrithness.AddStandardNode(0, EvvarixBrithness.ConvertYValue(100), "Node1");
            EvvarixBrithness.AddStandardNode(AreaWidth, EvvarixBrithness.ConvertYValue(100), "Node2");
            EvvarixBrithness.SortNodes();

            EvvarixColor16K = NewDiagram(TypeOfYData.Kelvin16, "Color (K)");
            foreach (var position in GlobalList.EvvarixHclColor)
            {
                // The kelvin value is flipped against 16000 before conversion, so a point of 4000
                // K is passed as 12000. The node name uses the count before adding, so the first
                // point becomes Node1 and the second Node2.
                EvvarixColor16K.AddStandardNode(EvvarixColor16K.ConvertXValue(position.Hour, position.Minutes),
                    EvvarixColor16K.ConvertYValue(16000 - position.Value), "Node" + (EvvarixColor16K.DiagramNodes.Count + 1));
            }
            EvvarixColor16K.SortNodes();
        }

        public DrViewModel EvvarixBrithness { get; }

        public DrViewModel EvvarixColor16K { get; }

        private static DrViewModel NewDiagram(TypeOfYData typeOfYData, string yLabel)
        {
            var diagram = new DrViewModel
            {
                AreaWidth = AreaWidth,
                AreaHeight = AreaHeight,
                XLabelText = "Time",
                YLabelText = yLabel,
                ColorTop = GlobalVars.KelvinDiagramBackgroundTop,
                ColorTopMid = GlobalVars.KelvinDiagramBackgroundTop,
                ColorBotMid = GlobalVars.KelvinDiagramBackgroundBottom,
                ColorBottom = GlobalVars.KelvinDiagramBackgroundBottom,
                WallpaperOpacity = GlobalVars.KelvinDiagramBackgroundOpacity
            };
            // Init runs after the initializer has set size, labels and colours, and it receives
            // the y data type, the only thing that differs between the two diagrams.
            diagram.Init(typeOfYData);
            return diagram;
        }
    }
}
