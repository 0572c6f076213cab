/*
 * Combines progress from several steps into one overall percentage and writes it to the console
 * only when its integer part changes. Each step gets a handler that scales its raw value to that
 * step's share. Every call re-sums all the shares.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate
{
    public class ProgressReport : IDisposable
    {
        private readonly List<ProgressEntry> processParts = new List<ProgressEntry>();

        private int lastCompletedPercentReported;

        public Action<long> CreateProgressHandler(long totalValue, double totalPct)
        {
            var reportPart = new ProgressEntry();
            processParts.Add(reportPart);
            return value =>
            {
                // Clamps value to the range 0 to totalValue, then scales it to this step's share:
                // with totalValue 200, totalPct 30 and value 50, the share is 7.5.
                reportPart.Percent = Math.Max(Math.Min(value, totalValue), 0) * totalPct / totalValue;
                ReportInternal(processParts.Sum(x => x.Percent));
            };
        }

        public Action<long> BeginStep(long totalValue, double totalPct) => CreateProgressHandler(totalValue, totalPct);

        public void Dispose()
        {
            processParts.Clear();
            lastCompletedPercentReported = 0;
        }

        public void ReportCompleted()
        {
            ReportInternal(100);
        }

        private void ReportInternal(double value)
        {
            // Truncates, so 7.9 reports 7; repeating the same integer writes nothing.
            int intValue = (int)value;
            if (lastCompletedPercentReported != intValue)
            {
                lastCompletedPercentReported = intValue;
                Infrastructure.ConsoleWriting.MigratorConsoleWriter.Write(new Infrastructure.ConsoleWriting.ConsoleEntry.Progress(intValue));
            }
        }

        internal class ProgressEntry
        {
            public double Percent { get; set; }
        }
    }
}
