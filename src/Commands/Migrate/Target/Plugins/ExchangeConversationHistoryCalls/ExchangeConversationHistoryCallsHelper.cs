/*
 * Maps a source Exchange conversation history calls timeline's text data to the target properties
 * fromDate and refreshTime, copied unchanged from the deserialized Dto.
 */
using System.Collections.Generic;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.ExchangeConversationHistoryCalls.Dto;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.ExchangeConversationHistoryCalls
{
    public static class ExchangeConversationHistoryCallsHelper
    {
        /// <summary>
        /// Returns true whenever it returns, since no value is checked here.
        /// </summary>
        public static bool MigrateTargetValues(string textData, out Dictionary<string, object> properties)
        {
            var sourceTimelineMailFolder = ExchangeConversationHistoryCallsTextData.Deserialize(textData);
            var propertiesLocal = new Dictionary<string, object>();
            propertiesLocal.Add("fromDate", sourceTimelineMailFolder.Dto.FromDate);
            propertiesLocal.Add("refreshTime", sourceTimelineMailFolder.Dto.RefreshTime);

            properties = propertiesLocal;
            return true;
        }
    }
}
