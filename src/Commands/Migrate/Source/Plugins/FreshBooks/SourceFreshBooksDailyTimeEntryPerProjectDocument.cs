/*
 * Carries one FreshBooks daily time-entry record per project as read from the source: a date, an
 * account, several data texts each paired with the time it was last updated, and exported item
 * data. The row constructor takes raw column values as objects. It converts each text value with
 * ValueConverter.ToNullableString and each UpdatedAt value with ToNullableDateTime. The
 * parameterless constructor leaves every property at its default.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.FreshBooks
{
    public class SourceFreshBooksDailyTimeEntryPerProjectDocument
    {
        public SourceFreshBooksDailyTimeEntryPerProjectDocument()
        {
        }

        /// <summary>
        /// Fills only the nine properties it takes; PluginOwnedTimeEntryIds, ProjectId and
        /// DocumentPath stay null until assigned separately.
        /// </summary>
        public SourceFreshBooksDailyTimeEntryPerProjectDocument(object date, object accountId, object timeEntriesPerProjectSinceStartOfDayData, object timeEntriesPerProjectSinceStartOfDayDataUpdatedAt,
            object postedTimeEntriesPerProjectData, object postedTimeEntriesPerProjectDataUpdatedAt, object postedInfoPerTimelineItemData, object postedInfoPerTimelineItemDataUpdatedAt, object exportedTimelineItemData)
        {
            Date = ValueConverter.ToNullableString(date);
            AccountId = ValueConverter.ToNullableString(accountId);
            TimeEntriesPerProjectSinceStartOfDayData = ValueConverter.ToNullableString(timeEntriesPerProjectSinceStartOfDayData);
            TimeEntriesPerProjectSinceStartOfDayDataUpdatedAt = ValueConverter.ToNullableDateTime(timeEntriesPerProjectSinceStartOfDayDataUpdatedAt);
            PostedTimeEntriesPerProjectData = ValueConverter.ToNullableString(postedTimeEntriesPerProjectData);
            PostedTimeEntriesPerProjectDataUpdatedAt = ValueConverter.ToNullableDateTime(postedTimeEntriesPerProjectDataUpdatedAt);
            PostedInfoPerTimelineItemData = ValueConverter.ToNullableString(postedInfoPerTimelineItemData);
            PostedInfoPerTimelineItemDataUpdatedAt = ValueConverter.ToNullableDateTime(postedInfoPerTimelineItemDataUpdatedAt);
            ExportedTimelineItemData = ValueConverter.ToNullableString(exportedTimelineItemData);
        }

        public string[] PluginOwnedTimeEntryIds { get; set; }

        public string Date { get; set; }

        public string ProjectId { get; set; }

        public string DocumentPath { get; set; }

        public string AccountId { get; set; }

        public string TimeEntriesPerProjectSinceStartOfDayData { get; set; }

        /// <summary>
        /// Each UpdatedAt value belongs to the data property just above it and comes from its own
        /// column, so the two can be null independently.
        /// </summary>
        public System.DateTime? TimeEntriesPerProjectSinceStartOfDayDataUpdatedAt { get; set; }

        public string PostedTimeEntriesPerProjectData { get; set; }

        public System.DateTime? PostedTimeEntriesPerProjectDataUpdatedAt { get; set; }

        public string PostedInfoPerTimelineItemData { get; set; }

        public System.DateTime? PostedInfoPerTimelineItemDataUpdatedAt { get; set; }

        public string ExportedTimelineItemData { get; set; }
    }
}
