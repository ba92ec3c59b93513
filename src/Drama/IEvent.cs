using System;
using System.Collections.Generic;

namespace Drama { 
    /// <summary>
    /// An event offers two views: Actor maps one INode to an IMeta, while Actors enumerates with an
    /// optional filter.
    /// </summary>
    internal interface IEvent : IMeta {
        /// <summary>
        /// The Actor function maps an abstract node to it's concrete meta.
        /// This maps a relational actor to it's physical entity.
        /// </summary>
        /// <param name="n">The offstage actor to return</param>
        /// <returns>The concrete object to make actions for.</returns>
        IMeta Actor(INode n);

        /// <summary>
        /// Return all the onstage actors in this event. These are
        /// agents performing the event. 
        /// </summary>
        /// <param name="cnd">True for only matched actors.</param>
        /// <returns>The sequence of actors in this event</returns>
        IEnumerable<object> Actors(Predicate<object> cnd = null);
    }
}
