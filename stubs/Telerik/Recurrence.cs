// Stand-in for the Telerik.Windows.Controls scheduler recurrence types the client uses, so the client compiles; not the vendor's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telerik.Windows.Controls.Scheduler
{
    public enum RecurrenceFrequency { Daily, Weekly, Monthly, Yearly }

    [Flags]
    public enum RecurrenceDays
    {
        None = 0, Sunday = 1, Monday = 2, Tuesday = 4, Wednesday = 8, Thursday = 16, Friday = 32, Saturday = 64,
        WeekDays = Monday | Tuesday | Wednesday | Thursday | Friday
    }

    /// <summary>How an appointment repeats: every Interval days, weeks (on DaysOfWeekMask), months or years, at most MaxOccurrences times.</summary>
    public class RecurrencePattern
    {
        public RecurrenceFrequency Frequency { get; set; }
        public int Interval { get; set; } = 1;
        public int? MaxOccurrences { get; set; }
        public RecurrenceDays DaysOfWeekMask { get; set; }

        /// <summary>The start of each repetition of an appointment that first starts at first.</summary>
        internal IEnumerable<DateTime> GetStarts(DateTime first)
        {
            // Without MaxOccurrences, this stub stops after 1000 starts, so GetOccurrences finds
            // nothing past that point. Telerik's pattern repeats with no end unless it is given a
            // count or an until date.
            int count = 0, max = MaxOccurrences ?? 1000, step = Math.Max(1, Interval);
            for (int n = 0; count < max; n += step)
            {
                if (Frequency == RecurrenceFrequency.Weekly && DaysOfWeekMask != RecurrenceDays.None)
                {
                    DateTime weekStart = first.AddDays(7 * n - (int)first.DayOfWeek);
                    for (int d = 0; d < 7 && count < max; d++)
                    {
                        DateTime s = weekStart.AddDays(d);
                        if (s >= first && (DaysOfWeekMask & (RecurrenceDays)(1 << (int)s.DayOfWeek)) != 0) { count++; yield return s; }
                    }
                    continue;
                }
                count++;
                yield return Frequency == RecurrenceFrequency.Daily ? first.AddDays(n)
                    : Frequency == RecurrenceFrequency.Weekly ? first.AddDays(7 * n)
                    : Frequency == RecurrenceFrequency.Monthly ? first.AddMonths(n) : first.AddYears(n);
            }
        }
    }

    public class RecurrenceRule
    {
        public RecurrenceRule(RecurrencePattern pattern) { Pattern = pattern; }
        public RecurrencePattern Pattern { get; private set; }
    }
}

namespace Telerik.Windows.Controls.Scheduler.ICalendar
{
    /// <summary>Writes a pattern as an iCalendar RRULE ("FREQ=WEEKLY;INTERVAL=1;COUNT=5;BYDAY=MO,FR") and reads it back.</summary>
    public static class RecurrencePatternHelper
    {
        private static readonly string[] Days = { "SU", "MO", "TU", "WE", "TH", "FR", "SA" };

        public static string RecurrencePatternToString(RecurrencePattern pattern)
        {
            string s = "FREQ=" + pattern.Frequency.ToString().ToUpperInvariant() + ";INTERVAL=" + pattern.Interval;
            if (pattern.MaxOccurrences.HasValue) s += ";COUNT=" + pattern.MaxOccurrences.Value;
            if (pattern.DaysOfWeekMask != RecurrenceDays.None)
                s += ";BYDAY=" + string.Join(",", Enumerable.Range(0, 7).Where(d => (pattern.DaysOfWeekMask & (RecurrenceDays)(1 << d)) != 0).Select(d => Days[d]));
            return s;
        }

        public static bool TryParseRecurrencePattern(string text, out RecurrencePattern pattern)
        {
            pattern = new RecurrencePattern();
            bool hasFrequency = false;
            foreach (string part in (text ?? "").Split(';'))
            {
                string[] kv = part.Split('=');
                if (kv.Length != 2) return false;
                string v = kv[1].Trim();
                int n;
                // This stub skips every key except FREQ, INTERVAL, COUNT and BYDAY, so parts such
                // as UNTIL or BYMONTHDAY are dropped from the pattern. Telerik's helper also reads
                // those.
                switch (kv[0].Trim().ToUpperInvariant())
                {
                    case "FREQ":
                        RecurrenceFrequency f;
                        if (!Enum.TryParse(v, true, out f)) return false;
                        pattern.Frequency = f;
                        hasFrequency = true;
                        break;
                    case "INTERVAL":
                        if (!int.TryParse(v, out n)) return false;
                        pattern.Interval = n;
                        break;
                    case "COUNT":
                        if (!int.TryParse(v, out n)) return false;
                        pattern.MaxOccurrences = n;
                        break;
                    case "BYDAY":
                        foreach (string d in v.Split(','))
                        {
                            int i = Array.IndexOf(Days, d.Trim().ToUpperInvariant());
                            if (i < 0) return false;
                            pattern.DaysOfWeekMask |= (RecurrenceDays)(1 << i);
                        }
                        break;
                }
            }
            return hasFrequency;
        }
    }
}
