/*
 * Keeps the ground facts in one RealityHash and answers each query straight from its indexes, with
 * no rules involved. Each Solve method fixes two parts of a fact and reads the set of the missing
 * part. It adds a solution for each member of that set that passes the optional condition through
 * Is.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Drama {
  /// <summary>
  /// The ground facts.
  /// </summary>
  internal class RealityRoot : Reality {
    readonly RealityHash facts = new RealityHash();

    public override void Relate(object a, object b, object r) {
      facts.Add(a, b, r);
    }

    public override void Unrelate(object a, object b, object r) {
      facts.Remove(a, b, r);
    }

    public override PrologSolution Related(object a, object b, object r) {
      // A fact that is absent gives an empty PrologSolution, not null.
      if (facts.Related(a, r).Contains(b)) return new PrologSolution(this, a, b, r);
      return new PrologSolution();
    }

    public override PrologSolution SolveA(object b, object r, Predicate<object> cnd = null) {
      var s = new PrologSolution();
      foreach (var a in facts.Relating(b, r)) if (a.Is(cnd)) s.Add(this, a, b, r);
      return s;
    }

    public override PrologSolution SolveB(object a, object r, Predicate<object> cnd = null) {
      var s = new PrologSolution();
      foreach (var b in facts.Related(a, r)) if (b.Is(cnd)) s.Add(this, a, b, r);
      return s;
    }

    public override PrologSolution SolveR(object a, object b, Predicate<object> cnd = null) {
      var s = new PrologSolution();
      foreach (var r in facts.Relations(a, b)) if (r.Is(cnd)) s.Add(this, a, b, r);
      return s;
    }

    public override List<object> AllRelations(Predicate<object> filter = null) {
      // Relations are gathered from every stored fact, duplicates are removed, and then the filter
      // is applied.
      return facts.All.Select(f => f.r).Distinct().Where(r => r.Is(filter)).ToList();
    }

    public override List<object> AllObjects(Predicate<object> filter = null) {
      // An object counts once, whether it appears as a, as b or as both.
      return facts.All.SelectMany(f => new[] { f.a, f.b }).Distinct().Where(o => o.Is(filter)).ToList();
    }
  }
}
