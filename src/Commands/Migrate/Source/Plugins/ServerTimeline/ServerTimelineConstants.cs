namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.ServerTimeline
{
    /// <summary>
    /// A constant, so it can be used in switch cases and attributes.
    /// </summary>
    public static class ServerTimelineConstants
    {
        // its source address is "<source server id>:<timeline key>:<timeline name>"
        public const string TimelineSourceType = "ManicTime/Server";
    }
}
