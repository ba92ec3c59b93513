/*
 * Relates an Element to a string through its detail named by name, "is" by default. SolveB reads
 * that detail directly rather than scanning all objects; SolveA keeps the inherited scan.
 */
using System;

namespace Drama
{
    /// <summary>
    /// Relate two object by a detail.
    /// </summary>
    class PrologIsDetail : PrologElement
    {
        public PrologIsDetail(string n = "is")
        {
            name = n;
        }
        public override PrologSolution Related(IReality frm, object a, object b)
        {
            Element ov = a as Element;
            string bv = b as string;
            PrologSolution ret = new PrologSolution();
            // A non-Element a or non-string b yields an empty solution.
            if (ov != null && bv != null && ov.Test(bv, name)) ret.Add(frm, a, b, this);
            return ret;
        }
        public override PrologSolution SolveB(IReality frm, object a, Predicate<object> cnd)
        {
            Element ov = a as Element;
            // When the detail is absent the result is empty, and cnd is not applied.
            string bv = ov == null ? null : ov.Detail(name);
            PrologSolution ret = new PrologSolution();
            if (bv != null) ret.Add(frm, a, bv, this);
             
            return ret;
        }
    }
}
