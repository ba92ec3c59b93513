/*
 * Contract for an actor that lists its actions, returns an action in reaction to a given one, and
 * reports its role in an activity.
 */
using System;
using System.Collections.Generic;

namespace Drama { 
    internal interface IActor : IMeta {
        IEnumerable<object> Actions(Predicate<object> cnd = null);
        IAction React(IAction action);

        object Role(IActivity act);
    }
}
