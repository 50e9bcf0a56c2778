/*
 * List of items tagged with a key, filled by copying the given items in order; a null items
 * sequence throws on enumeration.
 */
using System.Collections.Generic;

namespace Abfallratgeber.Models
{
    public class Grouping<TK, T> : List<T>
    {
        public TK Key { get; private set; }

        public Grouping(TK key, IEnumerable<T> items)
        {
            Key = key;
            foreach (var item in items)
                Add(item);
        }
    }
}
