using System;
using System.Collections.Generic;

namespace Drama {
    /// <summary>
    /// A compound is a collection of actors and they interrelate through relationships:
    /// a compound can be a location, a joint action or event, or an organization.
    /// </summary>
    internal interface ICompound : IMeta {
        /// <summary>
        /// Component looks up by INode, while Components filters with an optional predicate.
        /// </summary>
        IMeta Component(INode node);
        IEnumerable<object> Components(Predicate<object> cnd = null);
    }
}
