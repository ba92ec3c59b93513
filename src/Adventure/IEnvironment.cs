/*
 * Declares a query contract that lists locations and agents, each optionally narrowed by a
 * predicate that defaults to null.
 */
using System;
using System.Collections.Generic;

using Drama;

namespace Adventure {

    internal interface IEnvironment {
        IEnumerable<object> Locations(Predicate<object> cnd = null);
        IEnumerable<object> Agents(Predicate<object> cnd = null);
    }
}
