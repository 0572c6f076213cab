/*
 * Mutable holder for a single server id, read and written with no checks.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagSource {
    public class SourceServerTagSourceSettings {
        private int _serverId;

        public int ServerId
        {
            get { return _serverId; }
            set { _serverId = value; }
        }
    }
}
