using System;
using System.Collections.Generic;

namespace Drama {
    /// <summary>
    /// A container collects objects that share a common property.
    /// </summary>
    internal interface IContainer : IMeta {
        /// <summary>
        /// cnd is optional and defaults to null, like the other query methods here.
        /// </summary>
        IEnumerable<object> Contained(Predicate<object> cnd = null);
    }
}
