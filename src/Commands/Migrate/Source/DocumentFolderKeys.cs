/*
 * Turns hashed document-folder names back into document types and folder display names. Names maps
 * the folder names "Websites" and "Files" to the DocumentTypes values. The hash table is keyed by
 * the Compute value of each folder name. DisplayNamesByKey maps each document type back to its
 * folder name, so a round trip goes from the hash of "Websites" to DocumentTypes.WebSite and then
 * to "Websites".
 */
using System.Collections.Generic;
using System.Linq;
using Oblatix.ManicTime.Shared.DocumentTracking;
using Oblatix.ManicTime.Shared.Helpers;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public class DocumentFolderKeys
    {
        private static readonly string WebSite = DocumentTypes.WebSite;

        private static readonly string File = DocumentTypes.File;

        public static readonly string WebSites = "Websites";

        public static readonly string Files = "Files";

        /// <summary>
        /// Keys are folder names; values are document types, the reverse of DisplayNamesByKey.
        /// </summary>
        private static readonly Dictionary<string, string>
            Names = new Dictionary<string, string>
            {
                {WebSites, WebSite},
                {Files, File}
            };

        private static readonly Dictionary<string, string>
            DisplayNamesByKey = new Dictionary<string, string>
            {
                {WebSite, "Websites"},
                {File, "Files"}
            };

        /// <summary>
        /// Hashes the folder names, not the document types. Like Names, it must be initialized
        /// after Names, since static initializers run top to bottom.
        /// </summary>
        private static readonly Dictionary<string, string>
            DisplayKeysByKeyHash = Names.ToDictionary(
                kvp => Sha512Helper.Compute(kvp.Key),
                kvp => kvp.Value);

        /// <summary>
        /// Returns a DocumentTypes value, or null for a hash not built from "Websites" or "Files".
        /// </summary>
        public static string GetDisplayKeyFromKeyHash(string keyHash)
        {
            string displayKey;
            DisplayKeysByKeyHash.TryGetValue(keyHash, out displayKey);
            return displayKey;
        }

        /// <summary>
        /// Every value in the hash table is a key of DisplayNamesByKey, so a known hash always
        /// yields a folder name; an unknown one yields null.
        /// </summary>
        public static string GetDisplayNameFromKeyHash(string keyHash)
        {
            string display = GetDisplayKeyFromKeyHash(keyHash);
            return display != null
                ? DisplayNamesByKey.GetValueOrDefault(display)
                : null;
        }

        public static string GetKeyHashFromKey(string key)
        {
            return Sha512Helper.Compute(key);
        }
    }
}
