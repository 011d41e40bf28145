/*
 * Shows the light of the selected day point as rounded kelvin, lumens and a matching brush, and
 * moves through the day's points one at a time. Moves come from the Previous and Next commands or
 * from a 250 ms timer that Play starts at the first point. PlayADayCommands must be set before
 * PointsList, because assigning the list starts playback unless it is set. Closing stops the timer
 * and then raises RequestClose.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using DayRoutine.DiagramDiagram;
using RECOVER.Infrastructure;
using RECOVER.Models;

namespace RECOVER.ViewModels.ConfigurationWindowContent.ButtonCommandContent
{
    /// <summary>
    /// Shows the light of one point: Color0..3 are the 2200K, 2700K, 5700K and blue percentages.
    /// Given the day's points, it steps through them: by hand from the chosen point when
    /// PlayADayCommands is set, by itself otherwise.
    /// </summary>
    public class CheckColorViewModel : ViewModelBase, ICloseable
    {
        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(250) };
        private DiagramNode _selectedPointValue;
        private List<DiagramNode> _pointsList;
        private bool _playADayCommands;

        public CheckColorViewModel()
        {
            // Each timer tick moves forward one point, the same as NextPoint.
            _timer.Tick += (s, e) => Step(1);
            PreviousPoint = new RelayCommand(param => Step(-1));
            NextPoint = new RelayCommand(param => Step(1));
            PlayADay = new RelayCommand(param => Play());
            CloseCheckColor = new RelayCommand(param =>
            {
                // The timer is stopped first so that ticks stop changing the point once the window
                // is closed.
                _timer.Stop();
                RequestClose?.Invoke(this, EventArgs.Empty);
            });
        }

        public event EventHandler<EventArgs> RequestClose;

        public ICommand PreviousPoint { get; }
        public ICommand NextPoint { get; }
        public ICommand PlayADay { get; }
        public ICommand CloseCheckColor { get; }

        public bool PlayADayCommands
        {
            get => _playADayCommands;
            set { _playADayCommands = value; NotifyPropertyChanged(nameof(PlayADayCommands)); }
        }

        /// <summary> The day's points; without PlayADayCommands the day plays at once </summary>
        public List<DiagramNode> PointsList
        {
            get => _pointsList;
            set
            {
                _pointsList = value;
                NotifyPropertyChanged(nameof(PointsList));
                // Playback starts whenever the list is assigned and PlayADayCommands is false,
                // even if a day is already playing.
                if (!PlayADayCommands) Play();
            }
        }

        public DiagramNode SelectedPointValue
        {
            get => _selectedPointValue;
            set
            {
                _selectedPointValue = value;
                NotifyPropertyChanged(nameof(SelectedPointValue));
                // Kelvin, Lumens and LightColor are computed from the selected point, so each
                // change must announce them too.
                NotifyPropertyChanged(nameof(Kelvin));
                NotifyPropertyChanged(nameof(Lumens));
                NotifyPropertyChanged(nameof(LightColor));
            }
        }

        public double Kelvin => _selectedPointValue == null ? 0 : Math.Round(LightAlgorithms.ProcToKelvin(
            _selectedPointValue.Color0, _selectedPointValue.Color1, _selectedPointValue.Color2, _selectedPointValue.Color3));

        public double Lumens => _selectedPointValue == null ? 0 : Math.Round(LightAlgorithms.ProcToLumens(
            _selectedPointValue.Color0, _selectedPointValue.Color1, _selectedPointValue.Color2, _selectedPointValue.Color3));

        /// <summary> Colour of the light's temperature (black when it is off) </summary>
        public Brush LightColor
        {
            get
            {
                // No point, or a light that is off, gives zero kelvin and a black brush.
                if (Kelvin <= 0) return Brushes.Black;
                // t is kelvin in hundreds. For example, 2700 K gives t = 27, so red is 255, green
                // is about 99.47·ln 27 − 161.12 ≈ 166, and blue is about 138.52·ln 17 − 305.04 ≈
                // 87.
                var t = Kelvin / 100;
                var red = t <= 66 ? 255 : 329.698727446 * Math.Pow(t - 60, -0.1332047592);
                var green = t <= 66 ? 99.4708025861 * Math.Log(t) - 161.1195681661 : 288.1221695283 * Math.Pow(t - 60, -0.0755148492);
                // Blue is 0 at 1900 K and below, and full at 6600 K and above.
                var blue = t >= 66 ? 255 : t <= 19 ? 0 : 138.5177312231 * Math.Log(t - 10) - 305.0447927307;
                return new SolidColorBrush(Color.FromRgb(Clamp(red), Clamp(green), Clamp(blue)));
            }
        }

        private static byte Clamp(double value)
        {
            // Values are clamped to 0..255, and the cast drops any fraction.
            return (byte)Math.Max(0, Math.Min(255, value));
        }

        private void Play()
        {
            // A null or empty list leaves the point unchanged and the timer stopped.
            if (PointsList == null || PointsList.Count == 0) return;
            SelectedPointValue = PointsList[0];
            _timer.Start();
        }

        /// <summary> Goes to the next or previous point; playing stops at the last one </summary>
        private void Step(int direction)
        {
            if (PointsList == null || PointsList.Count == 0) return;
            // If the selected point is not in the list, IndexOf gives −1, so a forward step lands
            // on the first point.
            var index = PointsList.IndexOf(SelectedPointValue) + direction;
            // Reaching the last index stops playback. With 5 points, stepping from index 3 gives 4
            // and stops the timer.
            if (index >= PointsList.Count - 1) _timer.Stop();
            // The clamp keeps Previous at the first point and Next at the last.
            SelectedPointValue = PointsList[Math.Max(0, Math.Min(PointsList.Count - 1, index))];
        }
    }
}
