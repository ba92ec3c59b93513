/*
 * Wraps another reality and intercepts relation names. A string that names a registered rule is
 * replaced by that rule. Queries whose relation is an IRelation are answered by that rule, with
 * this wrapper passed in as the context, so the rule's own lookups also go through it. All other
 * queries, and the listing of objects and relations, go straight to the wrapped reality.
 */
using System;
using System.Collections.Generic;

namespace Drama {
  internal class MetaReality : Reality {
    public IReality reality = null;
    public Rules rules = Reality.Rules;

    /// <summary>
    /// Returns the registered rule for a string name, or the argument unchanged otherwise.
    /// </summary>
    private object relation(object r) {
      string u = r as string;
      if (u != null) {
        IRelation rel = rules.Rule(u);
        if (rel != null) return rel;
      }
      return r;
    }

    public override PrologSolution Related(object a, object b, object r) {
      r = relation(r);
      IRelation rb = r as IRelation;
      if (rb != null) return rb.Related(this, a, b);
      return reality.Related(a, b, r);
    }

    public override PrologSolution SolveA(object b, object r, Predicate<object> cnd = null) {
      r = relation(r);
      IRelation ra = r as IRelation;
      if (ra != null) return ra.SolveA(this, b, cnd);
      return reality.SolveA(b, r, cnd);
    }

    public override PrologSolution SolveB(object a, object r, Predicate<object> cnd = null) {
      r = relation(r);
      IRelation ra = r as IRelation;
      if (ra != null) return ra.SolveB(this, a, cnd);
      return reality.SolveB(a, r, cnd);
    }

    public override PrologSolution SolveR(object a, object b, Predicate<object> cnd = null) {
      return reality.SolveR(a, b, cnd);
    }

    public override List<object> AllRelations(Predicate<object> filter = null) {
      return reality.AllRelations(filter);
    }

    public override List<object> AllObjects(Predicate<object> filter = null) {
      return reality.AllObjects(filter);
    }

    /// <summary>
    /// Relate and Unrelate resolve the name too, but always store the change in the wrapped
    /// reality.
    /// </summary>
    public override void Relate(object a, object b, object r) {
      reality.Relate(a, b, relation(r));
    }

    public override void Unrelate(object a, object b, object r) {
      reality.Unrelate(a, b, relation(r));
    }
  }
}
