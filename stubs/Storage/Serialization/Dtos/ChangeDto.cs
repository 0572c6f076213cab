// Stands in for the maker's serialised change (Shared.Storage.Serialization.Dtos.ChangeDto): what a change-log content
// block holds for one change.
using System.Collections.Generic;
using System.Linq;
using Shared.Storage.Timelines.ChangeLogs;

namespace Shared.Storage.Serialization.Dtos
{
    public class ChangeDto
    {
        public int Id { get; set; }

        public string EntityType { get; set; }

        public int EntityId { get; set; }

        public long Sequence { get; set; }

        public Dictionary<string, object> Values { get; set; }

        public static ChangeDto CreateFrom(Change change) =>
            new ChangeDto
            {
                Id = change.Id,
                EntityType = change.EntityType,
                EntityId = change.Entity.Id,
                Sequence = change.Sequence.Value,
                Values = change.GetValues()?.ToDictionary(pair => pair.Key, pair => pair.Value)
            };
    }
}
