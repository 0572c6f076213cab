using System;
using Newtonsoft.Json;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.Moves
{
    // a Moves timeline's text data: its settings as JSON
    public class MovesTextData
    {
        public int RefreshTime { get; set; }
        public DateTime? FromDate { get; set; }

        /// <summary>
        /// Null or empty text gives defaults; malformed JSON throws.
        /// </summary>
        public static MovesTextData Deserialize(string textData) =>
            JsonConvert.DeserializeObject<MovesTextData>(textData ?? string.Empty) ?? new MovesTextData();
    }
}
