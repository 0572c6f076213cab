/*
 * Names the Exchange conversation-history calls source type and reads such a timeline's JSON text
 * data, a refresh time and an optional start date, into a wrapped DTO.
 */
using System;
using Newtonsoft.Json;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.ExchangeConversationHistoryCalls
{
    public static class ExchangeConversationHistoryCallsConstants
    {
        public const string TimelineSourceType = "ManicTime/ExchangeConversationHistoryCalls";
    }
}

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.ExchangeConversationHistoryCalls.Dto
{
    public class ExchangeConversationHistoryCallsDto
    {
        public int RefreshTime { get; set; }
        public DateTime? FromDate { get; set; }
    }

    // an Exchange conversation-history calls timeline's text data: its settings as JSON
    public class ExchangeConversationHistoryCallsTextData
    {
        public ExchangeConversationHistoryCallsDto Dto { get; private set; }

        /// <summary>
        /// Null or empty text yields a wrapper around a new DTO, so Dto is never null; malformed
        /// JSON throws from Json.NET instead.
        /// </summary>
        public static ExchangeConversationHistoryCallsTextData Deserialize(string textData) =>
            new ExchangeConversationHistoryCallsTextData { Dto = JsonConvert.DeserializeObject<ExchangeConversationHistoryCallsDto>(textData ?? string.Empty) ?? new ExchangeConversationHistoryCallsDto() };
    }
}
