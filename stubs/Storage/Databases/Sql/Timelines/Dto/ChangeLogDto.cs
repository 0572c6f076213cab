// Stands in for the maker's stored form of a change log (Shared.Storage.Databases.Sql.Timelines.Dto.ChangeLogDto), a document.
using System;

namespace Shared.Storage.Databases.Sql.Timelines.Dto
{
    public class ChangeLogDto
    {
        public string Id { get; set; }
        public string Key { get; set; }
        public DateTime CreatedOn { get; set; }
        public string TableName { get; set; }
        public string SchemaName { get; set; }
        public long? FirstSequence { get; set; }
        public long? LastSequence { get; set; }
        public int Remaining { get; set; }
    }
}
