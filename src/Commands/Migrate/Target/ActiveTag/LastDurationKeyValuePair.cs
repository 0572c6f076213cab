/*
 * Pairs a string key with a TimeSpan. It is one entry in the stored timer durations list.
 */
using System;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag
{
    public class LastDurationKeyValuePair
    {
        public string Key { get; set; }

        public TimeSpan Value { get; set; }

        public LastDurationKeyValuePair(string key, TimeSpan value)
        {
            this.Key = key;
            this.Value = value;
        }
    }
}
