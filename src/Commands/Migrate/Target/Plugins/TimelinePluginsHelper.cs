/*
 * Picks the migration helper for a source timeline by its source type and gathers the target view
 * timeline key, source address, schema name and properties. The outputs start from the caller's
 * key and the source's schema and address with no properties, and each helper overwrites only the
 * outputs it takes, so the rest keep those defaults. Text-data helpers get the string from
 * GetTextData, while the server timeline helper reads the SourceTimeline and MigrationInfo
 * directly.
 */
using System.Collections.Generic;
using Oblatix.ManicTime.Shared.Plugins.Moves;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.AutoTagTimeline;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.ExchangeCalendar;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.ExchangeConversationHistoryCalls;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.GoogleCalendar;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.OutlookCalendar;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.ServerTimeline;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.AutoTagTimeline;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.ExchangeCalendar;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.ExchangeConversationHistoryCalls;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.GoogleCalendar;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.Moves;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.OutlookCalendar;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.ServerTimeline;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.SkypeCalls;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Server;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins
{
    public static class TimelinePluginsHelper
    {
        /// <summary>
        /// False comes only from the server timeline helper; every other branch, including unknown
        /// source types, returns true.
        /// </summary>
        public static bool MigrateTargetValues(SourceTimeline sourceTimeline, string timelineKey, MigrationInfo migrationInfo, out string viewTimelineKey, out string sourceAddress, out string schemaName, out Dictionary<string, object> properties)
        {
            string sourceType = sourceTimeline.Type;
            // Every out parameter gets a default here because the language requires assignment on
            // all paths, and the default branch returns these values unchanged.
            viewTimelineKey = timelineKey;
            schemaName = sourceTimeline.SchemaName;
            properties = null;
            sourceAddress = sourceTimeline.SourceAddress;

            switch (sourceType)
            {
                case ServerTimelineConstants.TimelineSourceType:
                    // The view timeline key becomes the timeline id parsed from the address; on
                    // the early failures it is null.
                    return ServerTimelineHelper.MigrateTargetValues(sourceTimeline, out viewTimelineKey, out sourceAddress, migrationInfo);
                case SkypeCallsConstants.TimelineSourceType:
                    // Only the schema name changes here, so properties stays null and key and
                    // address keep their defaults.
                    return SkypeCallsHelper.MigrateTargetValues(out schemaName);
                case GoogleCalendarConstants.TimelineSourceType:
                    // Google calendar is the only text-data plugin that also replaces the view
                    // timeline key.
                    return GoogleCalendarHelper.MigrateTargetValues(sourceTimeline.GetTextData(), out viewTimelineKey, out properties);
                case ExchangeConversationHistoryCallsConstants.TimelineSourceType:
                    return ExchangeConversationHistoryCallsHelper.MigrateTargetValues(sourceTimeline.GetTextData(), out properties);
                case ExchangeCalendarConstants.TimelineSourceType:
                    return ExchangeCalendarHelper.MigrateTargetValues(sourceTimeline.GetTextData(), out properties);
                case AutoTagTimelineConstants.TimelineSourceType:
                    return AutoTagTimelineHelper.MigrateTargetValues(sourceTimeline.GetTextData(), out properties);
                case OutlookCalendarConstants.TimelineSourceType:
                    return OutlookCalendarHelper.MigrateTargetValues(sourceTimeline.GetTextData(), out properties);
                case MovesConstants.TimelineSourceType:
                    return MovesHelper.MigrateTargetValues(sourceTimeline.GetTextData(), out properties);
                // An unknown source type is migrated with the unchanged defaults and null
                // properties.
                default:
                    break;
            }

            return true;
        }
    }
}
