/*
 * Immutable folder record built once from its four constructor values. Id is an alias that returns
 * the same value as FolderId, so either name can be used.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source {
    public class SourceFolder {
        private readonly int _folderId;
        private readonly string _displayName;
        private readonly int _color;
        private readonly string _key;

        public int FolderId => _folderId;
        public string DisplayName => _displayName;
        public int Color => _color;
        public string Key => _key;
        public int Id => _folderId;

        public SourceFolder(int folderId, string displayName, int color, string key) {
            _folderId = folderId;
            _displayName = displayName;
            _color = color;
            _key = key;
        }
    }
}
