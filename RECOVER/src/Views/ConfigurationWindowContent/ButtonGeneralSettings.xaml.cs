/*
 * Code-behind for a settings panel with a threshold slider that has a gap between 250 and 275.
 * Values inside the gap are pushed to one end of it, 275 shows as "∞" in the text box, and
 * snap-to-tick is switched on or off by the direction of the drag around 251.
 */
using System.Windows;
using System.Windows.Controls;

namespace RECOVER.Views.ConfigurationWindowContent
{
    /// <summary>
    /// Interaction logic for ButtonGeneralSettings.xaml
    /// </summary>
    public partial class ButtonGeneralSettings : UserControl
    {
        /// <summary>
        /// Last value seen by the ValueChanged handler, used to tell whether the slider moved up or
        /// down; it starts at 0.
        /// </summary>
        private double sliderOldValue = 0;
        public ButtonGeneralSettings()
        {
            InitializeComponent();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // 275 is shown as "∞" instead of a number, and returning early skips the clamp below.
            if (this.tlLightTurnOffThresholdMinutesValue.Value == 275)
            {
                this.tlLightTurnOffThresholdMinutesTextBox.Text = "∞";
                return;
            }

            // A value strictly inside the gap is shown as 250, matching where ValueChanged pushes
            // low gap values.
            if (this.tlLightTurnOffThresholdMinutesValue.Value > 250 && this.tlLightTurnOffThresholdMinutesValue.Value < 275)
            {
                this.tlLightTurnOffThresholdMinutesTextBox.Text = "250";
            }            
        }

        private void tlLightTurnOffThresholdMinutesValue_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The gap is split at 262 (251+11): 258 becomes 250 here, while 268 becomes 275 in the
            // next branch. Assigning Value raises ValueChanged again, so the nested call runs with
            // the snapped value.
            if ((this.tlLightTurnOffThresholdMinutesValue.Value > 250) && (this.tlLightTurnOffThresholdMinutesValue.Value < 251+11))
            {
                this.tlLightTurnOffThresholdMinutesValue.Value = 250;
            }
            else if ((this.tlLightTurnOffThresholdMinutesValue.Value >= (251 + 11)) && (this.tlLightTurnOffThresholdMinutesValue.Value < 275))
            {
                this.tlLightTurnOffThresholdMinutesValue.Value = 275;
            }

            // Snapping is turned on only when moving upward above 251 and off only when moving
            // downward at or below 251; any other move keeps the current setting.
            if (this.tlLightTurnOffThresholdMinutesValue.Value > 251 && sliderOldValue < this.tlLightTurnOffThresholdMinutesValue.Value)
            {   //: aktiviere IsSnapToTickEnabled - sonst bewegt man sich zu schnell auf die 12
                this.tlLightTurnOffThresholdMinutesValue.IsSnapToTickEnabled = true;
            }
            else if (this.tlLightTurnOffThresholdMinutesValue.Value <= 251 && sliderOldValue > this.tlLightTurnOffThresholdMinutesValue.Value)
            {   //: deaktiviere IsSnapToTickEnabled - sonst bewegt man sich zu schnell auf die 11
                this.tlLightTurnOffThresholdMinutesValue.IsSnapToTickEnabled = false;
            }            
            // Stored after any snapping, so the next call compares against the value the slider
            // actually holds.
            sliderOldValue = this.tlLightTurnOffThresholdMinutesValue.Value;
               
        }
    }
}
