// Stands in for the maker's BiDictionary (Oblatix.ManicTime.Shared): a two-way map filled with a collection initializer.
using System.Collections;
using System.Collections.Generic;

namespace Oblatix.ManicTime.Shared
{
    public class BiDictionary<TFirst, TSecond> : IEnumerable<KeyValuePair<TFirst, TSecond>>
    {
        private readonly Dictionary<TFirst, TSecond> byFirst = new Dictionary<TFirst, TSecond>();
        private readonly Dictionary<TSecond, TFirst> bySecond = new Dictionary<TSecond, TFirst>();

        public void Add(TFirst first, TSecond second)
        {
            byFirst.Add(first, second);
            bySecond.Add(second, first);
        }

        public bool TryGetBySecond(TSecond second, out TFirst first) => bySecond.TryGetValue(second, out first);

        public IEnumerator<KeyValuePair<TFirst, TSecond>> GetEnumerator() => byFirst.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
