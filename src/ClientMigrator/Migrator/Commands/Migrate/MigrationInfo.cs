using System.Collections.Generic;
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
    }
}
