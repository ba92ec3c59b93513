using System;
using System.Collections.Generic;

namespace Drama { 

    internal interface IReality : IMeta {
        /// <summary>
        /// Relate and Unrelate take the same (a, b, r) order that Related uses.
        /// </summary>
        void Relate(object a, object b, object r);
        void Unrelate(object a, object b, object r);
        List<object> AllRelations(Predicate<object> filter = null);
        List<object> AllObjects(Predicate<object> filter = null);
        PrologSolution Related(object a, object b, object r);
        /// <summary>
        /// Each Solve method fixes two of a, b and r and solves for the third, with an optional
        /// filter on it.
        /// </summary>
        PrologSolution SolveA(object b, object r, Predicate<object> conda = null);
        PrologSolution SolveB(object a, object r, Predicate<object> condb = null);
        PrologSolution SolveR(object a, object b, Predicate<object> condr = null);
    }

    /// <summary>
    /// A relation is a function stored in a reality object. 
    /// The function asserts that one object related to another.
    /// It is used to support constraint-based inference in
    /// an object oriented way.
    /// </summary>
    internal interface IRelation : IMeta {
        /// <summary>
        /// IRelation drops r from these signatures and takes the IReality frm as the first
        /// argument.
        /// </summary>
        PrologSolution Related(IReality frm, object a, object b);
        PrologSolution SolveA(IReality frm, object b, Predicate<object> conda = null);
        PrologSolution SolveB(IReality frm, object a, Predicate<object> condb = null);
    }
}
