/*
 * Immutable group list holding an id, an optional color, a delete flag and the member group ids.
 * The id array is kept as passed rather than copied.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source {
    public class SourceGroupList {
        private readonly int _groupListId;
        private readonly bool _deleteWhenNotUsed;
        private readonly int? _color;
        private readonly int[] _groupIds;

        public int GroupListId => _groupListId;
        public bool DeleteWhenNotUsed => _deleteWhenNotUsed;
        public int? Color => _color;
        public int[] GroupIds => _groupIds;
        public int Id => _groupListId;

        /// <summary>
        /// createdAt is dropped and deleteWhenNotUsed is set to false. The long color is cast to
        /// int, so Color always has a value when this constructor is used.
        /// </summary>
        public SourceGroupList(int groupListId, System.DateTime createdAt, long color, int[] groupIds)
            : this(groupListId, false, (int)color, groupIds) {
        }

        public SourceGroupList(int groupListId, bool deleteWhenNotUsed, int? color, int[] groupIds) {
            _groupListId = groupListId;
            _deleteWhenNotUsed = deleteWhenNotUsed;
            _color = color;
            _groupIds = groupIds;
        }
    }
}
