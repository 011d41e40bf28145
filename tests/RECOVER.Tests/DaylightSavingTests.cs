using System;
using System.Linq;
using RECOVER.ViewModels;
using Xunit;

namespace RECOVER.Tests
{
    public class DaylightSavingTests
    {
        private static readonly DateTime TwoOClock = new DateTime(1, 1, 1, 2, 0, 0);

        [Fact]
        public void WeekRulesGiveTheNthAndTheLastWeekdayAtTheirTime()
        {
            var secondSunday = TimeZoneInfo.TransitionTime.CreateFloatingDateRule(TwoOClock, 3, 2, DayOfWeek.Sunday);
            var lastSunday = TimeZoneInfo.TransitionTime.CreateFloatingDateRule(TwoOClock, 3, 5, DayOfWeek.Sunday);

            Assert.Equal(new DateTime(2024, 3, 10, 2, 0, 0), MainWindowViewModel.DaylightSavings.GetTransitionDate(secondSunday, 2024));
            Assert.Equal(new DateTime(2023, 3, 26, 2, 0, 0), MainWindowViewModel.DaylightSavings.GetTransitionDate(lastSunday, 2023));
        }

        [Fact]
        public void FixedDateRuleKeepsItsTimeOfDay()
        {
            var rule = TimeZoneInfo.TransitionTime.CreateFixedDateRule(new DateTime(1, 1, 1, 14, 30, 0), 4, 1);
            Assert.Equal(new DateTime(2024, 4, 1, 14, 30, 0), MainWindowViewModel.DaylightSavings.GetTransitionDate(rule, 2024));
        }

        [Fact]
        public void TableOfAZoneWithDaylightSavingHoldsItsLastRuleWithTwentyFourHourHours()
        {
            // Mono gives each transition of the zone as a fixed-date rule; the table takes the last.
            var rule = TimeZoneInfo.FindSystemTimeZoneById("Europe/Berlin").GetAdjustmentRules().Last();
            Assert.True(rule.DaylightTransitionStart.IsFixedDateRule);

            var table = MainWindowViewModel.DaylightSavings.PrintAllDaylightSavingsAdjustmentDates("Europe/Berlin");

            var expected = new[]
            {
                rule.DaylightTransitionStart.Month, rule.DaylightTransitionEnd.Month,
                rule.DaylightTransitionStart.Day, rule.DaylightTransitionEnd.Day,
                rule.DaylightTransitionStart.TimeOfDay.Hour, rule.DaylightTransitionEnd.TimeOfDay.Hour
            };
            for (var row = 0; row < 6; row++)
                Assert.All(table[row], value => Assert.Equal(expected[row], value));
        }

        [Fact]
        public void TableOfAZoneWithoutDaylightSavingIsAllZero()
        {
            var table = MainWindowViewModel.DaylightSavings.PrintAllDaylightSavingsAdjustmentDates("UTC");
            Assert.All(table, row => Assert.All(row, value => Assert.Equal(0, value)));
        }
    }
}
