using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using EarthSeasonsSelector.DiagramDiagram;

namespace EarthSeasonsSelector
{
    /// <summary>
    /// View model of the year diagram (MainWindow.xaml): the year as a circle, 1 January at the top and
    /// running clockwise. Node 0 is the centre; nodes 1 to 6 are the season dates on the circle,
    /// each joined to the centre, so the circle falls into six seasons. Dragging a date node moves
    /// it along the circle and changes its date.
    /// </summary>
    public class DrViewModel : ViewModelBase
    {
        public const double Size = 400;
        public const double Radius = 160;
        private const double Center = Size / 2;

        public DrViewModel()
        {
            DiagramNodes.Add(new DiagramNode { Name = "Center", X = Center, Y = Center, ShowNodeImage = Visibility.Hidden });
            var year = DateTime.Today.Year;
            LoadData(new List<DateTime>
            {
                new DateTime(year, 2, 1), new DateTime(year, 3, 21), new DateTime(year, 6, 21),
                new DateTime(year, 9, 23), new DateTime(year, 11, 1), new DateTime(year, 12, 21)
            });
            for (var month = 1; month <= 12; month++)
            {
                var angle = AngleOf(new DateTime(2001, month, 15));
                DiagramTexts.Add(new DiagramText
                {
                    TextText = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(month),
                    TextX = Center + (Radius + 22) * Math.Sin(angle) - 12,
                    TextY = Center - (Radius + 22) * Math.Cos(angle) - 8,
                    TextAngle = 0
                });
            }
        }

        public ObservableCollection<DiagramNode> DiagramNodes { get; } = new ObservableCollection<DiagramNode>();
        public ObservableCollection<DiagramConnector> DiagramConnectors { get; } = new ObservableCollection<DiagramConnector>();
        public ObservableCollection<DiagramText> DiagramTexts { get; } = new ObservableCollection<DiagramText>();

        /// <summary> Puts the six season dates on the circle </summary>
        public void LoadData(List<DateTime> dates)
        {
            while (DiagramNodes.Count > 1) DiagramNodes.RemoveAt(1);
            for (var i = 0; i < dates.Count; i++)
            {
                var node = new DiagramNode { Name = "Date" + (i + 1), NumN = i + 1, ShowNodeImage = Visibility.Visible };
                SetDate(node, dates[i]);
                DiagramNodes.Add(node);
            }
            DiagramConnectors.Clear();
            foreach (var node in DiagramNodes.Skip(1))
                DiagramConnectors.Add(new DiagramConnector { Start = DiagramNodes[0], End = node, NumC = node.NumN, IsEnabled = true });
        }

        /// <summary> Moves a date node to the point of the circle nearest to (x, y) </summary>
        public void MoveNode(DiagramNode node, double x, double y)
        {
            var angle = Math.Atan2(x - Center, Center - y);
            if (angle < 0) angle += 2 * Math.PI;
            var year = node.AngleDate.Year;
            var days = DateTime.IsLeapYear(year) ? 366 : 365;
            var dayOfYear = Math.Min(days, (int)(angle / (2 * Math.PI) * days) + 1);
            SetDate(node, new DateTime(year, 1, 1).AddDays(dayOfYear - 1));
        }

        private static double AngleOf(DateTime date)
        {
            var days = DateTime.IsLeapYear(date.Year) ? 366 : 365;
            return (date.DayOfYear - 1) * 2 * Math.PI / days;
        }

        private static void SetDate(DiagramNode node, DateTime date)
        {
            var angle = AngleOf(date);
            node.AngleDate = date;
            node.X = Center + Radius * Math.Sin(angle);
            node.Y = Center - Radius * Math.Cos(angle);
            node.Xmeaning = date.ToString("dd.MM.");
        }
    }
}
