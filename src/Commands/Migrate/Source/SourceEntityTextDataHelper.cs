/*
 * Reads an entity's XML text data into flat name/value pairs. Only leaf children of the root are
 * yielded, and the ComputerDocument element is rewritten from an old activity id to a new one
 * through the given map. The method is an iterator, so parsing and any XmlException happen on
 * first enumeration, not when it is called.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public static class SourceEntityTextDataHelper
    {
        public static IEnumerable<KeyValuePair<string, object>> GetMappedValuesFromTextData(string textData, Dictionary<int, int> relatedActivityIdMap)
        {
            string textDataString = textData;

            // Drops one leading byte-order-mark character so the parser sees the XML itself first.
            if (!string.IsNullOrWhiteSpace(textDataString) && textDataString[0] == '\uFEFF')
            {
                textDataString = textDataString.Substring(1);
            }

            // Null, empty or whitespace-only text yields no pairs.
            var element = string.IsNullOrWhiteSpace(textDataString)
                ? null
                : XDocument.Parse(textDataString).Root;

            if (element == null)
            {
                yield break;
            }

            foreach (var dataKeyElement in element.Elements())
            {
                // Elements with children, such as a list wrapper, are skipped along with
                // ClientRecordVersion; their text is not flattened.
                if (dataKeyElement.HasElements || dataKeyElement.Name.LocalName == "ClientRecordVersion")
                {
                    continue;
                }

                object value;
                // Non-numeric or unmapped ids drop the element; with "42" and a map {42: 107}, the
                // pair is ("ComputerDocument", 107) as an int. The map is only touched here, so a
                // null map fails only when such an element appears.
                if (dataKeyElement.Name.LocalName == "ComputerDocument")
                {
                    int previousActivityId;
                    if (!int.TryParse(dataKeyElement.Value, out previousActivityId))
                    {
                        continue;
                    }

                    if (!relatedActivityIdMap.ContainsKey(previousActivityId))
                    {
                        continue;
                    }

                    value = relatedActivityIdMap[previousActivityId];
                }
                else
                {
                    value = dataKeyElement.Value;
                }

                // Reverses XmlConvert name encoding, e.g. "My_x0020_Key" becomes "My Key"; the
                // namespace is ignored because only LocalName is used.
                yield return
                    new KeyValuePair<string, object>(XmlConvert.DecodeName(dataKeyElement.Name.LocalName), value);
            }
        }
    }
}
