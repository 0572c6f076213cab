// Stands in for the maker's change-log schemas (Shared.Storage.Timelines.ChangeLogs.Schema): the entity types, the
// column holding each entity's key, and the schemas of the built-in timeline types (named by the source timeline's
// type name) with their versions.
using System.Collections.Generic;

namespace Shared.Storage.Timelines.ChangeLogs.Schema
{
    public static class EntityTypes
    {
        public const string Folder = "Folder";
        public const string Group = "Group";
        public const string GroupList = "GroupList";
        public const string Activity = "Activity";
    }

    public sealed class ChangeLogEntitySchema
    {
        public ChangeLogEntitySchema(string entityKeyColumn)
        {
            EntityKeyColumn = entityKeyColumn;
        }

        public string EntityKeyColumn { get; }
    }

    public sealed class ChangeLogSchema
    {
        public ChangeLogSchema(string name, int version)
        {
            Name = name;
            Version = version;
            Entities = new Dictionary<string, ChangeLogEntitySchema>
            {
                { EntityTypes.Folder, new ChangeLogEntitySchema("Key") },
                { EntityTypes.Group, new ChangeLogEntitySchema("Key") },
                { EntityTypes.GroupList, new ChangeLogEntitySchema("GroupIds") },
                { EntityTypes.Activity, new ChangeLogEntitySchema(null) }
            };
        }

        public string Name { get; }

        public int Version { get; }

        public IReadOnlyDictionary<string, ChangeLogEntitySchema> Entities { get; }
    }

    public static class ChangeLogSchemas
    {
        public static readonly ChangeLogSchema ComputerUsage = new ChangeLogSchema("ManicTime/ComputerUsage", 1);

        public static readonly ChangeLogSchema Document = new ChangeLogSchema("ManicTime/Documents", 1);

        // from this version on, activities are referred to by later timelines (documents name their application)
        public static readonly ChangeLogSchema Application = new ChangeLogSchema("ManicTime/Applications", 2);

        internal static ChangeLogSchema Find(string name)
        {
            foreach (ChangeLogSchema schema in new[] { ComputerUsage, Document, Application })
                if (schema.Name == name)
                    return schema;
            return new ChangeLogSchema(name, 1);
        }
    }
}
