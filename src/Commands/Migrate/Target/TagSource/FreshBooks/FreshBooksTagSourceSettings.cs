/*
 * Target-format settings for a FreshBooks tag source, serialized as JSON into a tag source
 * document's Settings. It keeps the credentials, project list, last update range, rounding and
 * grouping options, and adds the daily per-project entry documents.
 */
using System;
using Oblatix.ManicTime.Shared.TimeSheet;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.FreshBooks;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource.FreshBooks
{
    public class FreshBooksTagSourceSettings
    {
        public FreshBooksOAuthCredentials FreshBooksOAuthCredentials { get; set; }
        public FreshBooksProjectDto[] ProjectModelItems { get; set; }
        /// <summary>
        /// Both ends of the range are nullable and are copied as-is from the source settings.
        /// </summary>
        public DateTime? LastWorkUpdateFrom { get; set; }
        public DateTime? LastWorkUpdateTo { get; set; }
        public bool EnableRounding { get; set; }
        public bool NeverRoundToZero { get; set; }
        public int RoundingPrecisionInMinutes { get; set; }
        public RoundingOption RoundingOption { get; set; }
        public FreshBooksSyncGroupOption GroupByOption { get; set; }
        /// <summary>
        /// One entry per project per day. Each entry is keyed by its Index.
        /// </summary>
        public FreshBooksDailyTimeEntryPerProjectDocument[] Documents { get; set; }
    }
}
