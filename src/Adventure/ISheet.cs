/*
 * Generic keyed store: Add files a value under a key, and Data returns a sequence of values for a
 * key; IFactSheet fixes this to string keys and IFact values.
 */
using System.Collections.Generic;

namespace Adventure {
    internal interface ISheet<I,F> {
        void Add(I ndx, F info);
        IEnumerable<I> Keys { get; }
        IEnumerable<F> Data(I ndx);
    }

    internal interface IFactSheet : ISheet<string, Drama.IFact> {
    }
}
