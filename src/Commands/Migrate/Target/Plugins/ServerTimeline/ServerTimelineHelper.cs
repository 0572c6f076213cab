/*
 * Rewrites a server timeline's source address from the source server id to the mapped target
 * server id. It returns false when the address is malformed, the source server has no mapping, or
 * the timeline key already exists among the target's view timelines.
 */
using System.Linq;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.ServerTimeline
{
    public static class ServerTimelineHelper
    {
        public static bool MigrateTargetValues(SourceTimeline sourceTimeline, out string timelineKey, out string sourceAddress, MigrationInfo migrationInfo)
        {
            timelineKey = null;
            sourceAddress = sourceTimeline.SourceAddress;

            // The address needs exactly three colon-separated parts; "5:abc:x" gives server id 5
            // and timeline key abc, and the third part is not kept.
            var parameters = sourceAddress.Split(new[] { ':' });
            if (parameters.Length != 3)
            {
                return false;
            }

            int sourceServerId;
            if (!int.TryParse(parameters[0], out sourceServerId))
            {
                return false;
            }
            string targetServerId;
            if (!migrationInfo.TryGetTargetServerId(sourceServerId, out targetServerId))
            {
                return false;
            }

            var timelineId = parameters[1];
            timelineKey = timelineId;

            var viewTimelines = migrationInfo.TargetViewTimelines;
            // On this failure timelineKey is already set, while sourceAddress still holds the
            // original address.
            if (viewTimelines.Any(tl => tl.TimelineKey == timelineId))
            {
                return false;
            }

            // With target server id "t7" the example address becomes "t7:abc".
            sourceAddress = $"{targetServerId}:{timelineKey}";
            return true;
        }
    }
}
