/*
 * Holds one activity read from the source data as an immutable record: id, display name, optional
 * group ids, time span and raw text data. All values are set once in the constructor and exposed
 * through read-only properties.
 */
using System;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public class SourceActivity
    {
        private readonly int activityId;

        private readonly string displayName;

        private readonly int? groupId;

        private readonly int? groupListId;

        private readonly DateTimeOffset startTime;

        private readonly DateTimeOffset endTime;

        private readonly string textData;

        public int ActivityId => this.activityId;

        public string DisplayName => this.displayName;

        public int? GroupId => this.groupId;

        public int? GroupListId => this.groupListId;

        public DateTimeOffset StartTime => this.startTime;

        public DateTimeOffset EndTime => this.endTime;

        public string TextData => this.textData;

        /// <summary>
        /// Returns the same value as ActivityId.
        /// </summary>
        public int Id => this.activityId;

        /// <summary>
        /// Takes the group ids as long and narrows them to int?. They never become null this way.
        /// In the default unchecked context, a value outside the int range is not rejected and
        /// keeps only its low 32 bits.
        /// </summary>
        public SourceActivity(int activityId, string displayName, long groupId, long groupListId, DateTimeOffset startTime, DateTimeOffset endTime, string textData)
            : this(activityId, displayName, (int?)groupId, (int?)groupListId, startTime, endTime, textData)
        {
        }

        public SourceActivity(int activityId, string displayName, int? groupId, int? groupListId, DateTimeOffset startTime, DateTimeOffset endTime, string textData)
        {
            this.activityId = activityId;
            this.displayName = displayName;
            this.groupId = groupId;
            this.groupListId = groupListId;
            this.startTime = startTime;
            this.endTime = endTime;
            this.textData = textData;
        }
    }
}
