/*
 * Holds a FreshBooks tag source's settings as read from the source: OAuth tokens with their
 * expiry, the chosen projects, the last work update window, rounding options and the grouping
 * mode.
 */
using System;
using Oblatix.ManicTime.Shared.TimeSheet;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.FreshBooks
{
    public class SourceFreshBooksTagSourceSettings
    {
        public FreshBooksOAuthCredentials FreshBooksOAuthCredentials { get; set; }
        public FreshBooksProjectDto[] ProjectModelItems { get; set; }
        public DateTime? LastWorkUpdateFrom { get; set; }
        public DateTime? LastWorkUpdateTo { get; set; }
        public bool EnableRounding { get; set; }
        public bool NeverRoundToZero { get; set; }
        /// <summary>
        /// Stored together with EnableRounding, RoundingOption and NeverRoundToZero; this class
        /// only holds these values and applies no rounding itself.
        /// </summary>
        public int RoundingPrecisionInMinutes { get; set; }
        public RoundingOption RoundingOption { get; set; }
        public FreshBooksSyncGroupOption GroupByOption { get; set; }
    }

    public class FreshBooksOAuthCredentials
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public DateTime? ExpiresAt { get; set; }
    }

    public class FreshBooksProjectDto
    {
        public string Id { get; set; }
        public string Title { get; set; }
    }
}
