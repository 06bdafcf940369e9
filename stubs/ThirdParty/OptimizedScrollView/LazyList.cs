// Stand-in for the Optimized ScrollView Adapter's LazyList<T>: a list of a set length whose items are made on first access.
using System;
using System.Collections.Generic;

namespace frame8.ScrollRectItemsAdapter.Util
{
    public class LazyList<T>
    {
        readonly Func<int, T> _newValueCreator;
        readonly Dictionary<int, T> _made = new Dictionary<int, T>();

        public LazyList(Func<int, T> newValueCreator, int initialCount)
        {
            _newValueCreator = newValueCreator;
            Count = initialCount;
        }

        public int Count { get; private set; }

        public T this[int index]
        {
            get
            {
                if (index < 0 || index >= Count)
                    throw new ArgumentOutOfRangeException(nameof(index));
                if (!_made.TryGetValue(index, out T value))
                    _made[index] = value = _newValueCreator(index);
                return value;
            }
        }
    }
}
