/*
 * Immutable group record with an optional folder, icons and flags, plus four settable properties
 * that sit outside the readonly state. WithoutFolder builds a copy with FolderId cleared.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source {
    public class SourceGroup {
        private readonly int _groupId;
        private readonly string _displayName;
        private readonly int _color;
        private readonly byte[] _icon16;
        private readonly byte[] _icon32;
        private readonly int? _folderId;
        private readonly string _textData;
        private readonly string _key;
        private readonly bool _deleteWhenNotUsed;
        private readonly bool _skipColor;

        public int GroupId => _groupId;
        public string DisplayName => _displayName;
        public int Color => _color;
        public byte[] Icon16 => _icon16;
        public byte[] Icon32 => _icon32;
        public int? FolderId => _folderId;
        public string TextData => _textData;
        public string Key => _key;
        public bool DeleteWhenNotUsed => _deleteWhenNotUsed;
        public bool SkipColor => _skipColor;
        public int Id => _groupId;
        /// <summary>
        /// These four settable properties are not constructor inputs. WithoutFolder does not carry
        /// them into its copy, so in the copy they are null or zero.
        /// </summary>
        public byte[] ResourceId { get; set; }
        public string ResourceKey { get; set; }
        public int Position { get; set; }
        public string Directory { get; set; }

        /// <summary>
        /// Leaves every readonly field at its default: zero ids and color, null strings and icons,
        /// and false flags.
        /// </summary>
        public SourceGroup() {
        }

        /// <summary>
        /// parentGroupId, version, createdAt and modifiedAt are accepted but dropped. The icons
        /// become null and both flags become false.
        /// </summary>
        public SourceGroup(int groupId, string displayName, int color, int? folderId, int? parentGroupId, long version, string textData, string key, System.DateTime createdAt, System.DateTime modifiedAt)
            : this(groupId, displayName, color, null, null, folderId, textData, key, false, false) {
        }

        public SourceGroup(int groupId, string displayName, int color, byte[] icon16, byte[] icon32, int? folderId, string textData, string key, bool deleteWhenNotUsed, bool skipColor) {
            _groupId = groupId;
            _displayName = displayName;
            _color = color;
            _icon16 = icon16;
            _icon32 = icon32;
            _folderId = folderId;
            _textData = textData;
            _key = key;
            _deleteWhenNotUsed = deleteWhenNotUsed;
            _skipColor = skipColor;
        }

        /// <summary>
        /// Every readonly value except FolderId is passed through unchanged. The icon arrays are
        /// shared with the original rather than copied.
        /// </summary>
        public SourceGroup WithoutFolder() {
            return new SourceGroup(GroupId, DisplayName, Color, Icon16, Icon32, null, TextData, Key, DeleteWhenNotUsed, SkipColor);
        }
    }
}
