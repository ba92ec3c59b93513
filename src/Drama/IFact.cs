using System;
using System.Collections.Generic;

namespace Drama {

    /// <summary>
    /// Facts are queried by flag strings such as "aei"; IsAnyFlags needs one flag to match, while
    /// IsAllFlags needs every flag.
    /// </summary>
    internal interface IFact {
        /// <summary>
        /// Known has a setter, so callers can both read and change it.
        /// </summary>
        bool Known { get; set; }
        /// <summary>
        /// Test whether any object in this fact satisfies the condition.
        /// </summary>
        bool IsAbout(Predicate<object> cnd);

        /// <summary>
        /// Test for the presence of any flag in this string.
        /// If a condition is supplied then any flagged 
        /// object must satisfy that condition. If no flags
        /// are provided this succeeds if any object in this 
        /// fact satisfies the condition. 
        /// Example:
        ///     fct.IsAnyFlags("aei")
        /// </summary>
        bool IsAnyFlags(string txt, Predicate<object> cnd = null);

        /// <summary>
        /// Test for the presence of all the flags provided in this string.
        /// If a condition is supplied then ALL flagged objects must satisfy that
        /// condition. If no flags are supplied then it is a test for ALL objects in this fact.
        /// Example:
        ///     fct.IsAllFlags("aei")
        /// </summary>
        bool IsAllFlags(string txt, Predicate<object> cnd = null);
        /// <summary>
        /// Get a sequence of all the marked objects in this about
        /// clause. If no flags are provided then all objects are returned.
        /// Example:
        ///     fct.About("ao")
        /// </summary>
        IEnumerable<object> About(string flags = null);
    }
}
