/*
 * Names the source type of automatic-tag timelines and reads their JSON settings into public
 * fields whose names follow the JSON keys.
 */
using Newtonsoft.Json;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.AutoTagTimeline
{
    public static class AutoTagTimelineConstants
    {
        public const string TimelineSourceType = "ManicTime/AutoTagTimeline";
    }
}

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.AutoTagTimeline.Dto
{
    // the settings of an automatic-tag timeline, as its source timeline keeps them (JSON text data)
    public class AutoTagTimelineTextData
    {
        public bool joinAdjacentActivities;
        public int mergeGapSeconds;
        public int combinatorType;
        public int? executionOrder;
        public bool? isEnabled;
        public object autoTagTimelineRootRules;
        public object autoTagReferenceTemplates;
        public object autoTagTemplates;
        public string[] pausingApplicationList;

        /// <summary>
        /// Null or empty text gives an object with default fields rather than null; the
        /// object-typed fields hold whatever JSON nodes Json.NET produces for them.
        /// </summary>
        public static AutoTagTimelineTextData Deserialize(string textData) =>
            JsonConvert.DeserializeObject<AutoTagTimelineTextData>(textData ?? string.Empty) ?? new AutoTagTimelineTextData();
    }
}
