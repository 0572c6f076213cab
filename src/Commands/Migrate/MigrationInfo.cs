/*
 * Tracks what a migration maps from source to target: source timeline ids to target view
 * timelines, source server ids to target server id strings, and an optional primary source server
 * id. Both maps start empty in the constructor and are handed out directly, so callers fill them
 * in place. Several properties are views over the same timeline dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core;
using Shared.Storage.Databases;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate
{
    public class MigrationInfo
    {
        private readonly Dictionary<int, ViewTimeline> sourceTimelineIdToTargetTimelineMap;
        private readonly Dictionary<int, string> sourceServerIdToTargetServerIdMap;

        public Dictionary<int, string> SourceServerIdToTargetServerIdMap => sourceServerIdToTargetServerIdMap;

        public int? PrimarySourceServerId { get; private set; }

        public Dictionary<int, ViewTimeline> SourceTimelineIdToTargetTimelineMap => sourceTimelineIdToTargetTimelineMap;

        public MigrationInfo()
        {
            sourceTimelineIdToTargetTimelineMap = new Dictionary<int, ViewTimeline>();
            sourceServerIdToTargetServerIdMap = new Dictionary<int, string>();
        }

        public void SetPrimaryServer(int? primarySourceServerId)
        {
            PrimarySourceServerId = primarySourceServerId;
        }

        /// <summary>
        /// Returns the same dictionary instance as SourceTimelineIdToTargetTimelineMap, so a write
        /// through either name is seen by both.
        /// </summary>
        public Dictionary<int, ViewTimeline> ViewTimelines => sourceTimelineIdToTargetTimelineMap;

        public IEnumerable<ViewTimeline> TargetViewTimelines => sourceTimelineIdToTargetTimelineMap.Values;

        /// <summary>
        /// Builds a new dictionary on every read, so a copy already taken does not reflect later
        /// changes to the timeline map.
        /// </summary>
        public Dictionary<int, string> TimelineKeys => sourceTimelineIdToTargetTimelineMap.ToDictionary(pair => pair.Key, pair => pair.Value.TimelineKey);

        // a server timeline's address names the source server; it becomes the id of that server's migrated settings
        public bool TryGetTargetServerId(int sourceServerId, out string targetServerId)
        {
            // When the source server has no entry, this returns false and targetServerId is null.
            return sourceServerIdToTargetServerIdMap.TryGetValue(sourceServerId, out targetServerId);
        }
    }
}
