/*
 * Collects relation tuples of frame, a, b and relation. True means at least one tuple was found.
 * Both Add overloads return this so calls can be chained, and Remove matches by reference equality
 * on all three objects.
 */
using System.Collections.Generic;

namespace Drama
{
    internal class PrologSolution
    {
        public class Relation
        {
            public IReality Frame;
            public object A, B, R;

            public Relation(IReality fr, object a, object b, object r)
            {
                Frame = fr;
                A = a;
                B = b;
                R = r;
            }
        }

        readonly List<PrologSolution.Relation> list = new List<Relation>();

        public PrologSolution() { }
        public PrologSolution(IReality fr, object a, object b, object r)
        {
            Add(fr, a, b, r);
        }

        public IEnumerable<PrologSolution.Relation> AsList => list;

        public bool True => list.Count > 0;

        public int Count => list.Count;

        /// <summary>
        /// Null when the solution is empty.
        /// </summary>
        public Relation First => True ? list[0] : null;

        public PrologSolution Add(IReality fr, object a, object b, object r)
        {
            list.Add(new Relation(fr, a, b, r));
            return this;
        }
        public PrologSolution Add(PrologSolution s)
        {
            list.AddRange(s.list);
            return this;
        }
        public PrologSolution Remove(object a, object b, object r)
        {
            // The == here compares object references, so equal but separate values, such as
            // distinct string instances, do not match.
            list.RemoveAll(s => s.A == a && s.B == b && s.R == r);
            return this;
        }
    }
}
