/*
 * The base class for a named relation. Related answers whether a pair holds; this default never
 * holds. SolveA and SolveB find the open side by brute force: they try every object in
 * frm.AllObjects(cnd) and merge the results of Related.
 */
using System;

namespace Drama
{
    /// <summary>
    /// A text equivalent of a prolog rule.
    /// </summary>
    class PrologElement : PermanentElement, IMeta, IRelation      
    {
        public PrologElement()
        {
        }
        public PrologElement(PrologElement kind, bool det = true) : base(kind, det)
        {
        }
        public virtual PrologSolution Related(IReality s, object a, object b)
        {
            return new PrologSolution();
        }
        /// <summary>
        /// Costs one Related call per object in the reality. A null reality returns null, which
        /// Prolog.Expand treats as unsolvable.
        /// </summary>
        public virtual PrologSolution SolveA(IReality frm, object b, Predicate<object> cnd = null)
        {
            if (frm != null)
            {
                PrologSolution ret = new PrologSolution();
                foreach (object s in frm.AllObjects(cnd))
                {
                    ret.Add(Related(frm, s, b));
                }
                return ret;
            }
            return null;
        }
        public virtual PrologSolution SolveB(IReality frm, object a, Predicate<object> cnd = null)
        {
            if (frm != null)
            {
                PrologSolution ret = new PrologSolution();
                foreach (object s in frm.AllObjects(cnd))
                {
                    ret.Add(Related(frm, a, s));
                }
                return ret;
            }
            return null;
        }
    }
}
