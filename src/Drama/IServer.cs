/*
 * Generic server that turns a script string into a condition of type C, then selects T items by
 * that condition and an optional test string.
 */
using System.Collections.Generic;

namespace Drama {
    internal interface IServer<T,C> {
        C Condition(string script);
        IEnumerable<T> Select(C cnd, string tst = null);
    }
}
