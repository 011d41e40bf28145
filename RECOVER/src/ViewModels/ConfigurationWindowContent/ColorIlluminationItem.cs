/*
 * Plain record for one illumination color choice: its red, green and blue bytes, a display brush,
 * a name and an AdvanceColor flag. The brush is stored separately and is not built from the bytes.
 */
using System.Windows.Media;

namespace RECOVER.ViewModels.ConfigurationWindowContent
{
    public class ColorIlluminationItem
    {
        #region Properties

        public byte BlueColor { get; set; }

        public Brush Color { get; set; }

        public string ColorName { get; set; }

        public byte GreenColor { get; set; }

        public byte RedColor { get; set; }

        public bool AdvanceColor { get; set; }

        #endregion Properties
    }
}
