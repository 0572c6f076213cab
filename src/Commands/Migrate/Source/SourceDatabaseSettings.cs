/*
 * Describes one source database. Its identity fields are fixed at construction, while DataFolder,
 * IsCustomDataFolder and ConnectionString stay null until a caller assigns them.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public class SourceDatabaseSettings
    {
        private readonly string databaseId;

        private readonly string instanceName;

        private readonly bool? isDefaultInstanceName;

        public string DatabaseId => this.databaseId;

        public string InstanceName => this.instanceName;

        public bool? IsDefaultInstanceName => this.isDefaultInstanceName;

        /// <summary>
        /// Settable so the location can be filled in after the instance identity is known.
        /// </summary>
        public string DataFolder { get; set; }

        public bool? IsCustomDataFolder { get; set; }

        public string ConnectionString { get; set; }

        public SourceDatabaseSettings(string databaseId, string instanceName, bool? isDefaultInstanceName)
        {
            this.databaseId = databaseId;
            this.instanceName = instanceName;
            this.isDefaultInstanceName = isDefaultInstanceName;
        }
    }
}
