/*
 * A rule is a disjunction of orrules, each a conjunction of andrules over named variables. Every
 * variable name maps to a slot in a binding row; slots 0 and 1 are the outer a and b. An orrule
 * expands rows through Prolog.Expand until its andrules stop making progress, and the rule holds
 * for a pair when any orrule leaves at least one row.
 */
using System.Collections.Generic;

namespace Drama
{
    class PrologRule : PrologElement
    {
        /// <summary>
        /// at least one chain of these must be true for the rule 
        /// to be true.
        /// ( A(,B2) and B1(,B2),C1(,B2) and D1(,B2) ) or ( A(,B3) and B(,B3),C2(,B3) and D2(,B3) )
        /// </summary>
        public class orrule
        {
            /// <summary>
            /// Maps variable names to fixed values. A name's position in vars is its row slot.
            /// </summary>
            public Dictionary<string, object> consts;
            public List<string> vars = new List<string>();
            /// <summary>
            /// a predicate
            /// </summary>
            public List<andrule> and = new List<andrule>();

            /// <summary>
            /// Variables with no constant start unbound as Unknown.
            /// </summary>
            private object mapvar(string v)
            {
                if (consts != null && consts.ContainsKey(v)) return consts[v];
                return Prolog.Unknown;
            }
            /// <summary>
            /// Needs at least two variables, so the first addrule or addconst call must introduce
            /// the outer a and b names, in that order.
            /// </summary>
            private object[] fline(object a, object b)
            {
                object[] ret = new object[vars.Count];
                for (int i = 0; i < vars.Count; i++)
                    ret[i] = mapvar(vars[i]);
                ret[0] = a;
                ret[1] = b;
                return ret;
            }
            /// <summary>
            /// Each pass applies every andrule not yet done. An andrule that could not evaluate
            /// every row is retried on the next pass. The loop stops when a pass completes no
            /// further andrule, and whatever rows remain are returned. Example: with a bound,
            /// [r1(X,b), r2(a,X)] defers r1 in pass 1 while r2 binds X, then binds b in pass 2.
            /// </summary>
            public List<object[]> expand(IReality frm, object a, object b)
            {
                List<object[]> list = new List<object[]>();
                list.Add(fline(a, b));
                bool[] done = new bool[and.Count];
                while (true)
                {
                    int ndone = 0;
                    int j = 0;
                    foreach (PrologRule.andrule andruler in and)
                    {
                        if (!done[j])
                        {
                            list = Prolog.Expand(frm, list, andruler.vara, andruler.varb, andruler.r, out done[j], andruler.not);
                            // No rows left means the conjunction has already failed, so the
                            // remaining andrules in this pass are skipped.
                            if (list.Count == 0) break;
                            if (done[j]) ndone++;
                        }
                        j++;
                    }
                    if (ndone == 0) break;
                }
                return list;
            }
            /// <summary>
            /// a and b relate to the overall var a, b orig as an exterior.
            /// </summary>
            public bool related(IReality frm, object a, object b)
            {
                // The pair satisfies this orrule when at least one binding row survives expansion.
                return expand(frm, a, b).Count > 0;
            }
            /// <summary>
            /// Dictionary.Add throws if the same constant name is added twice.
            /// </summary>
            public void addconst(string nam, object val)
            {
                if (consts == null) consts = new Dictionary<string, object>();
                consts.Add(nam, val);
                vars.Add(nam);
            }
            /// <summary>
            /// Names already known reuse their slot and new names are appended. With empty vars, va
            /// and vb become slots 0 and 1. The not flag keeps its default of false.
            /// </summary>
            public void addrule(object rule, string va, string vb)
            {
                andrule r = new andrule();
                int a = vars.IndexOf(va);
                int b = vars.IndexOf(vb);
                if (a < 0)
                {
                    a = vars.Count;
                    vars.Add(va);
                }
                if (b < 0)
                {
                    b = vars.Count;
                    vars.Add(vb);
                }
                r.vara = a;
                r.varb = b;
                r.r = rule;
                and.Add(r);
            }
        }
        /// <summary>
        /// vara and varb are row slot indices, r is the relation passed to the reality, and not
        /// makes the test succeed only when the relation fails.
        /// </summary>
        public struct andrule
        {
            public int vara, varb;
            public object r;
            public bool not;
        }
        public List<orrule> or = new List<orrule>();
        public PrologRule() { }
        /// <summary>
        /// Expands with the outer a unbound and collects every bound slot-0 value that passes cnd.
        /// The same value found by several orrules or rows is added more than once.
        /// </summary>
        public override PrologSolution SolveA(IReality frm, object b, System.Predicate<object> cnd = null)
        {
            PrologSolution ret = new PrologSolution();
            foreach (PrologRule.orrule orrule in or)
            {
                List<object[]> oc = orrule.expand(frm, Prolog.Unknown, b);
                foreach (object[] item in oc)
                {
                    if (item[0] != Prolog.Unknown && item[0].Is(cnd)) ret.Add(frm, item[0], b, this);
                }
            }
            return ret;
        }
        public override PrologSolution SolveB(IReality frm, object a, System.Predicate<object> cnd = null)
        {
            PrologSolution ret = new PrologSolution();
            foreach (PrologRule.orrule orrule in or)
            {
                List<object[]> oc = orrule.expand(frm, a, Prolog.Unknown);
                foreach (object[] item in oc)
                {
                    if (item[1] != Prolog.Unknown && item[1].Is(cnd)) ret.Add(frm, a, item[1], this);
                }
            }
            return ret;
        }
        /// <summary>
        /// Stops at the first orrule that succeeds and returns a solution holding one relation.
        /// </summary>
        public override PrologSolution Related(IReality frm, object a, object b)
        {
            foreach (PrologRule.orrule orrule in or)
            {
                if (orrule.related(frm, a, b))
                    return new PrologSolution(frm, a, b, this);
            }
            return new PrologSolution();
        }
    }
}
