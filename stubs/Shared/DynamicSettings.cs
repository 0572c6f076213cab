// Stands in for the maker's DynamicSettings (Oblatix.ManicTime.Shared): an immutable name/value set;
// Add returns a new instance with the value set (replacing an existing one of the same name).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Oblatix.ManicTime.Shared
{
    public sealed class DynamicSettings : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly Dictionary<string, object> values;

        public DynamicSettings()
        {
            values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }

        private DynamicSettings(Dictionary<string, object> values)
        {
            this.values = values;
        }

        public DynamicSettings Add(string key, object value)
        {
            var copy = new Dictionary<string, object>(values, StringComparer.OrdinalIgnoreCase);
            copy[key] = value;
            return new DynamicSettings(copy);
        }

        public bool TryGetValue(string key, out object value) => values.TryGetValue(key, out value);

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
