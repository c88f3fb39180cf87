/*
 * Calls SetinvoicePeriod through reflection on a Form1 built on the UI thread, then reads back the
 * non-public invoiceStartDate and invoiceEndDate; frequencies 1, 2 and 3 are the weekly,
 * semi-monthly and bi-weekly cases.
 */
using System;
using Xunit;

namespace JalveDor.Tests
{
    public class InvoicePeriodTests
    {
        static (DateTime?, DateTime?) Period(DateTime activity, int frequency, int lastDayOfWeek, DateTime biWeekly)
        {
            (DateTime?, DateTime?) period = (null, null);
            using (var h = new Harness())
                h.Show(form =>
                {
                    Harness.Call(form, "SetinvoicePeriod", activity, frequency, lastDayOfWeek, biWeekly);
                    period = ((DateTime?)Harness.Field(form, "invoiceStartDate"), (DateTime?)Harness.Field(form, "invoiceEndDate"));
                    form.Dispose();
                });
            return period;
        }

        [Theory]
        [InlineData("2026-11-23", 6, "2026-11-22", "2026-11-28")]
        [InlineData("2026-11-28", 6, "2026-11-22", "2026-11-28")]
        [InlineData("2026-11-26", 3, "2026-11-26", "2026-12-02")]
        public void WeeklyPeriodEndsOnTheLastDayOfTheWeek(string activity, int lastDay, string start, string end)
        {
            // The week ends on the first day on or after the activity whose DayOfWeek equals
            // lastDay, and starts six days earlier: a Thursday with lastDay 3 gives that Thursday
            // to the next Wednesday.
            Assert.Equal((DateTime.Parse(start), DateTime.Parse(end)), Period(DateTime.Parse(activity), 1, lastDay, DateTime.MinValue));
        }

        [Theory]
        [InlineData("2026-11-15", "2026-11-01", "2026-11-15")]
        [InlineData("2026-11-16", "2026-11-16", "2026-11-30")]
        public void SemiMonthlyPeriodIsAHalfMonth(string activity, string start, string end)
        {
            // The 15th ends the first half; the 16th starts the second.
            Assert.Equal((DateTime.Parse(start), DateTime.Parse(end)), Period(DateTime.Parse(activity), 2, 0, DateTime.MinValue));
        }

        [Theory]
        [InlineData("2026-11-07", "2026-11-07", "2026-11-20")]
        [InlineData("2026-11-20", "2026-11-07", "2026-11-20")]
        [InlineData("2026-11-23", "2026-11-21", "2026-12-04")]
        public void BiWeeklyPeriodIsCountedFromTheBiWeeklyDate(string activity, string start, string end)
        {
            // Blocks of 14 days are counted from the 7th: the 7th to the 20th, then a block from
            // the 21st, where the 23rd falls.
            Assert.Equal((DateTime.Parse(start), DateTime.Parse(end)), Period(DateTime.Parse(activity), 3, 0, DateTime.Parse("2026-11-07")));
        }
    }
}
