/*
 * Turns a source auto-tag timeline's text data into the property dictionary stored on the target
 * timeline. The join, gap, combinator and execution order settings are always written, and the
 * optional sections are written only when the source has them.
 */
using System.Collections.Generic;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.AutoTagTimeline.Dto;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.AutoTagTimeline
{
    public static class AutoTagTimelineHelper
    {
        /// <summary>
        /// Returns true whenever it returns at all, since nothing here catches a failure from
        /// Deserialize.
        /// </summary>
        public static bool MigrateTargetValues(string textData, out Dictionary<string, object> properties)
        {
            var sourceTimelineAutoTagTimeline = AutoTagTimelineTextData.Deserialize(textData);

            var propertiesLocal = new Dictionary<string, object>();
            propertiesLocal.Add("joinAdjecentActivities", sourceTimelineAutoTagTimeline.joinAdjacentActivities);
            propertiesLocal.Add("mergeGapSeconds", sourceTimelineAutoTagTimeline.mergeGapSeconds);
            propertiesLocal.Add("combinatorType", sourceTimelineAutoTagTimeline.combinatorType);
            // A source with no execution order gets 30, so the target always has a value for this
            // key.
            propertiesLocal.Add("executionOrder", sourceTimelineAutoTagTimeline.executionOrder ?? 30);
            // Each optional section below is added only when non-null, so a missing one leaves no
            // key at all rather than a key holding null.
            if (sourceTimelineAutoTagTimeline.isEnabled != null)
            {
                propertiesLocal.Add("isEnabled", sourceTimelineAutoTagTimeline.isEnabled);
            }
            if (sourceTimelineAutoTagTimeline.autoTagTimelineRootRules != null)
            {
                propertiesLocal.Add("autoTagTimelineRootRules", sourceTimelineAutoTagTimeline.autoTagTimelineRootRules);
            }
            if (sourceTimelineAutoTagTimeline.autoTagReferenceTemplates != null)
            {
                propertiesLocal.Add("autoTagReferenceTemplates", sourceTimelineAutoTagTimeline.autoTagReferenceTemplates);
            }
            if (sourceTimelineAutoTagTimeline.autoTagTemplates != null)
            {
                propertiesLocal.Add("autoTagTemplates", sourceTimelineAutoTagTimeline.autoTagTemplates);
            }
            if (sourceTimelineAutoTagTimeline.pausingApplicationList != null)
            {
                propertiesLocal.Add("pausingApplicationList", sourceTimelineAutoTagTimeline.pausingApplicationList);
            }

            properties = propertiesLocal;
            return true;
        }
    }
}
