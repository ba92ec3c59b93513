using System;
using System.Collections.Generic;

namespace Drama { 
    /// <summary>
    /// A sequence is an ordered collection of essentially any meta-object,
    /// including other sequences.
    /// </summary>
    internal interface ISequence : IMeta, IThing {
        /// <summary>
        /// Return a list of all the objects in this sequence.
        /// </summary>
        /// <param name="cnd">A possibly null condition on the objects</param>
        /// <returns>An enumerable of all matching objects in the sequence</returns>
        IEnumerable<O> AsList<O>(Predicate<O> cnd = null);
    }
}
