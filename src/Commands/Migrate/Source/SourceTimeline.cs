/*
 * Immutable timeline record with type names, a source address, display order, update interval and
 * text data, plus several alias members. Its two status properties are not stored but are fetched
 * from a shared delegate cache on each read.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source {
    public class SourceTimeline {
        private readonly int _timelineId;
        private readonly string _typeName;
        private readonly string _displayName;
        private readonly int _displayOrder;
        private readonly string _genericTypeName;
        private readonly string _sourceTypeName;
        private readonly string _sourceAddress;
        private readonly int _updateInterval;
        private readonly string _textData;

        public int TimelineId => _timelineId;
        public string TypeName => _typeName;
        public string DisplayName => _displayName;
        public int DisplayOrder => _displayOrder;
        public string GenericTypeName => _genericTypeName;
        public string SourceTypeName => _sourceTypeName;
        public string SourceAddress => _sourceAddress;
        public int UpdateInterval => _updateInterval;
        public string TextData => _textData;
        /// <summary>
        /// Id returns TimelineId and Type returns SourceTypeName, not TypeName. SchemaName returns
        /// TypeName, and GetTextData returns the same string as TextData.
        /// </summary>
        public int Id => _timelineId;
        public string Type => _sourceTypeName;
        public string SchemaName => _typeName;
        public string GetTextData() => _textData;
        /// <summary>
        /// Each read calls the shared delegate cache instance with this timeline. Nothing is kept
        /// on the object, so two reads may return different values.
        /// </summary>
        public int MigrationStatus => MigrationStartupService.DelegateCache.Instance.GetTimelineMigrationStatus(this);
        public int ApplicationTimelineStatus => MigrationStartupService.DelegateCache.Instance.GetApplicationTimelineStatus(this);
        public SourceTimeline(int timelineId, string typeName, string displayName, int displayOrder, string genericTypeName, string sourceTypeName, string sourceAddress, int updateInterval, string textData) {
            _timelineId = timelineId;
            _typeName = typeName;
            _displayName = displayName;
            _displayOrder = displayOrder;
            _genericTypeName = genericTypeName;
            _sourceTypeName = sourceTypeName;
            _sourceAddress = sourceAddress;
            _updateInterval = updateInterval;
            _textData = textData;
        }
    }
}
