/*
 * Static helpers for relation queries. Calls made without a reality go to Global.Meta. Expand
 * turns rows of variable bindings into new rows by testing or solving one relation at a time, and
 * PrologRule uses it to evaluate its conjunctions. The other members are thin shortcuts that
 * forward to the default reality.
 */
using System.Collections.Generic;

namespace Drama
{
    static class Prolog
    {
        /// <summary>
        /// A sentinel for an unbound row slot, compared by reference. No real value can equal it.
        /// </summary>
        public static object Unknown = new object();
        public static IReality Reality(IReality frm = null)
        {
            return frm ?? Global.Meta;
        }
        /// <summary>
        /// Copies the row and overwrites slots a and b, so the input row stays unchanged for other
        /// expansions.
        /// </summary>
        private static object[] clone(object[] src, int a, int b, object ao, object ab)
        {
            object[] ret = new object[src.Length];
            for (int i = 0; i < ret.Length; i++) ret[i] = src[i];
            ret[a] = ao;
            ret[b] = ab;
            return ret;
        }
        /// <summary>
        /// For each row: if both slots are bound, the row is kept only when the relation holds, or
        /// when it fails while not is set. If one slot is bound, the other is solved and one row is
        /// added per answer. Rows that cannot be evaluated yet are kept unchanged and valid becomes
        /// false, so the caller retries later. Example: row [P, Unknown] whose SolveB(P) gives Q
        /// and R becomes [P, Q] and [P, R].
        /// </summary>
        public static List<object[]> Expand(IReality frm, List<object[]> list, int a, int b, object rule, out bool valid, bool not = false)
        {
            List<object[]> ret = new List<object[]>();
            valid = true;
            foreach (object[] l in list)
            {
                bool res = true;
                if (l[a] != Unknown && l[b] != Unknown)
                {
                    if (not != frm.Related(l[a], l[b], rule).True) ret.Add(l);
                }
                else if (not) res = false;
                else if (l[a] == Unknown && l[b] == Unknown) res = false;
                else if (l[a] == Unknown)
                {
                    // A null solution means the reality cannot answer, so the row is deferred. A
                    // non-null but empty solution drops the row.
                    PrologSolution o = frm.SolveA(l[b], rule);
                    if ((res = (o != null)))
                        foreach (PrologSolution.Relation relation in o.AsList)
                        {
                            ret.Add(clone(l, a, b, relation.A, l[b]));
                        }
                }
                else if (l[b] == Unknown)
                {
                    PrologSolution o = frm.SolveB(l[a], rule);
                    if ((res = (o != null)))
                        foreach (PrologSolution.Relation relation in o.AsList)
                        {
                            ret.Add(clone(l, a, b, l[a], relation.B));
                        }
                }
                // Deferred rows pass through untouched. A rule whose negation or both-unbound case
                // blocked it is therefore retried once other rules bind its slots.
                if (!res)
                {
                    valid = false;
                    ret.Add(l);
                }
            }
            return ret;
        }
        /// <summary>
        /// Using the frame find which rules exist between the a and b objects.
        /// </summary>
        public static PrologSolution Solve(IReality frm, List<object> alist, List<object> blist, object rule)
        {
            // Tests every pair in the cross product. Example: 2 a-values and 3 b-values give 6
            // Related calls, and all their relations are merged into one solution.
            PrologSolution s = new PrologSolution();
            foreach (object a in alist)
                foreach (object b in blist)
                    s.Add(frm.Related(a, b, rule));
            return s;
        }
        /// <summary>
        /// Define a relation between two objects.
        /// </summary>
        public static void Relate(object a, object b, object r)
        {
            // This and the shortcuts below always use the default reality from Reality(null).
            Reality(null).Relate(a, b, r);
        }
        /// <summary>
        /// Remove a claim.
        /// </summary>
        public static void Unrelate(object a, object b, object r)
        {
            Reality(null).Unrelate(a, b, r);
        }
        /// <summary>
        /// Returns a solution about a claim.
        /// </summary>
        public static PrologSolution Related(object a, object b, object r)
        {
            return Reality(null).Related(a, b, r);
        }
        /// <summary>
        /// Returns a solution for the open question.
        /// </summary>
        public static PrologSolution SolveA(object b, object r)
        {
            return Reality(null).SolveA(b, r);
        }
        /// <summary>
        /// Returns a solution for the open question.
        /// </summary>
        public static PrologSolution SolveB(object a, object r)
        {
            return Reality(null).SolveB(a, r);
        }
        /// <summary>
        /// Returns a solution for the open question.
        /// </summary>
        public static PrologSolution SolveR(object a, object b)
        {
            // Forwards with no condition, so every relation between a and b is asked for.
            return Reality(null).SolveR(a, b);
        }
    }
}
