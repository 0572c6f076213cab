/*
 * Wraps a list of key and duration pairs so the whole list is stored as one document.
 */
using System.Collections.Generic;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag
{
    public class LastTimerDurations
    {
        /// <summary>Gets or sets the timer durations.</summary>
        public List<LastDurationKeyValuePair> DurationList { get; set; }

        public LastTimerDurations(List<LastDurationKeyValuePair> durationList)
        {
            // The list reference is kept as given, so later changes to the caller's list show
            // here, and a null list stays null.
            this.DurationList = durationList;
        }
    }
}
