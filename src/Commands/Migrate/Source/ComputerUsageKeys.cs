/*
 * Turns hashed computer-usage keys back into readable keys and short names. Each of the four usage
 * states is a "ManicTime/"-prefixed string. A table built once at type initialization maps the
 * Sha512Helper.Compute value of each key to that key. GetDisplayNameFromKeyHash then goes from
 * hash to key and from key to the short name. A hash that is not in the table gives null instead
 * of throwing.
 */
using System.Collections.Generic;
using System.Linq;
using Oblatix.ManicTime.Shared.Helpers;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public static class ComputerUsageKeys
    {
        private const string Prefix = "ManicTime/";

        private const string ActiveKey = Prefix + "Active";

        private const string AwayKey = Prefix + "Away";

        private const string SessionLockedKey = Prefix + "SessionLocked";

        private const string PowerOffKey = Prefix + "PowerOff";

        public static readonly string Active = Prefix + "Active";

        public static readonly string Away = Prefix + "Away";

        public static readonly string SessionLocked = Prefix + "SessionLocked";

        public static readonly string PowerOff = Prefix + "PowerOff";

        /// <summary>
        /// Each entry maps a public key to the private constant built from the same text, so a key
        /// maps to an equal string, e.g. "ManicTime/Away" to "ManicTime/Away".
        /// </summary>
        private static readonly Dictionary<string, string>
            Names = new Dictionary<string, string>
            {
                {Active, ActiveKey},
                {Away, AwayKey},
                {SessionLocked, SessionLockedKey},
                {PowerOff, PowerOffKey}
            };

        /// <summary>
        /// Strips the prefix for display, e.g. "ManicTime/SessionLocked" becomes "SessionLocked".
        /// </summary>
        private static readonly Dictionary<string, string>
            DisplayNamesByKey = new Dictionary<string, string>
            {
                {ActiveKey, "Active"},
                {AwayKey, "Away"},
                {SessionLockedKey, "SessionLocked"},
                {PowerOffKey, "PowerOff"}
            };

        /// <summary>
        /// Must stay below Names, because static initializers run in textual order; declared above
        /// it, Names would still be null here and type initialization would fail.
        /// </summary>
        private static readonly Dictionary<string, string>
            DisplayKeysByKeyHash = Names.ToDictionary(
                kvp => Sha512Helper.Compute(kvp.Key),
                kvp => kvp.Value);

        /// <summary>
        /// TryGetValue leaves displayKey null when the hash is unknown, so callers get null rather
        /// than an exception; a null keyHash still throws, because Dictionary rejects null keys.
        /// </summary>
        public static string GetDisplayKeyFromKeyHash(string keyHash)
        {
            string displayKey;
            DisplayKeysByKeyHash.TryGetValue(keyHash, out displayKey);
            return displayKey;
        }

        /// <summary>
        /// Two lookups: the hash of "ManicTime/Active" gives the key "ManicTime/Active", which
        /// gives "Active"; an unknown hash stops at the first step and returns null.
        /// </summary>
        public static string GetDisplayNameFromKeyHash(string keyHash)
        {
            string display = GetDisplayKeyFromKeyHash(keyHash);
            return display != null
                ? DisplayNamesByKey.GetValueOrDefault(display)
                : null;
        }

        /// <summary>
        /// Uses the same Compute call that built the table, so
        /// GetDisplayKeyFromKeyHash(GetKeyHashFromKey(Away)) returns Away.
        /// </summary>
        public static string GetKeyHashFromKey(string key)
        {
            return Sha512Helper.Compute(key);
        }
    }
}
