/*
 * Source form of the last timer durations as key and TimeSpan pairs. Converting to
 * LastTimerDurations maps a null object to null and a null DurationList to an empty list;
 * otherwise it maps each pair to a LastDurationKeyValuePair in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.ActiveTag
{
    public class SourceLastTimerDurations
    {
        public List<SourceLastDurationKeyValuePair> DurationList { get; set; }

        public static implicit operator LastTimerDurations(SourceLastTimerDurations source) =>
            source == null ? null : new LastTimerDurations((source.DurationList ?? new List<SourceLastDurationKeyValuePair>()).Select(x => new LastDurationKeyValuePair(x.Key, x.Value)).ToList());
    }

    public class SourceLastDurationKeyValuePair
    {
        public string Key { get; set; }

        public TimeSpan Value { get; set; }
    }
}
