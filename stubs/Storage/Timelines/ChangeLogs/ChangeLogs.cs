// Stands in for the maker's change-log model (Shared.Storage.Timelines.ChangeLogs): a change log is an ordered list of
// changes to entities (folders, groups, group lists, activities); each change has a position (Id), an entity type, the
// entity's column values and a place in a random sequence that orders changes across logs.
using System;
using System.Collections;
using System.Collections.Generic;
using Oblatix.ManicTime.Shared.Database;

namespace Shared.Storage.Timelines.ChangeLogs
{
    public sealed class RandomSequence
    {
        public RandomSequence(long value)
        {
            Value = value;
        }

        public long Value { get; }

        public Change CreateChange(string entityType, int id, ChangeValues values) => new Change(this, entityType, id, values);
    }

    public static class RandomSequenceExtensions
    {
        // a null sequence (nothing written yet) starts a new one at a random point
        public static RandomSequence CreateNextOne(this RandomSequence sequence) =>
            new RandomSequence(sequence == null ? Random.Shared.NextInt64(1, long.MaxValue / 2) : sequence.Value + 1);
    }

    public sealed class ChangeValues : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void Add(string column, object value) => values[column] = value;

        public T GetValue<T>(string column) => DatabaseExtensions.ChangeType<T>(values.GetValueOrDefault(column));

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class ChangeEntity
    {
        public ChangeEntity(int id)
        {
            Id = id;
        }

        public int Id { get; }
    }

    public sealed class Change
    {
        private readonly ChangeValues values;

        public Change(RandomSequence sequence, string entityType, int id, ChangeValues values)
        {
            Sequence = sequence;
            EntityType = entityType;
            Id = id;
            // a change creates its entity, so the entity takes the change's id
            Entity = new ChangeEntity(id);
            this.values = values;
        }

        public RandomSequence Sequence { get; }

        public string EntityType { get; }

        public int Id { get; }

        public ChangeEntity Entity { get; }

        public ChangeValues GetValues() => values;
    }

    public sealed class ChangeLog
    {
        public ChangeLog(string key, string tableName, string schemaName, DateTime createdOn, RandomSequence firstSequence, RandomSequence lastSequence, int remaining)
        {
            Key = key;
            TableName = tableName;
            SchemaName = schemaName;
            CreatedOn = createdOn;
            FirstSequence = firstSequence;
            LastSequence = lastSequence;
            Remaining = remaining;
        }

        public string Key { get; }

        public string TableName { get; }

        public string SchemaName { get; }

        public DateTime CreatedOn { get; }

        public RandomSequence FirstSequence { get; }

        public RandomSequence LastSequence { get; }

        public int Remaining { get; }

        public ChangeLog WithSequences(RandomSequence first, RandomSequence last, object entityKeys = null) =>
            new ChangeLog(Key, TableName, SchemaName, CreatedOn, first, last, Remaining);

        public ChangeLog WithRemaining(int remaining) =>
            new ChangeLog(Key, TableName, SchemaName, CreatedOn, FirstSequence, LastSequence, remaining);
    }
}
