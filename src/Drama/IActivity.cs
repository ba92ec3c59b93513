/*
 * Contract for an activity that actors join under a role object and leave, with lookup of the
 * actor holding a given role.
 */
using System;
using System.Collections.Generic;

namespace Drama {

    internal interface IActivity {
        IEnumerable<object> Actors(Predicate<object> cnd = null);

        void Join(IActor agent, object role);
        void Leave(IActor agent);
        IActor Actor(object role);
    }
}
