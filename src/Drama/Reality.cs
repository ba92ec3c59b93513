using System;
using System.Collections.Generic;

namespace Drama {
  /// <summary>
  /// A store of facts: a relates to b by r. The one Rules, the ground facts (Root) and the reality that reasons over both (Meta).
  /// </summary>
  internal abstract class Reality : IReality {
    /// <summary>
    /// Shared instances created when the type is first used.
    /// </summary>
    public static Rules Rules = new Rules();
    public static RealityRoot Root = new RealityRoot();
    public static MetaReality Meta = new MetaReality();

    /// <summary>
    /// In the Solve methods only the missing part is solved for; cnd filters the answers.
    /// </summary>
    public abstract void Relate(object a, object b, object r);
    public abstract void Unrelate(object a, object b, object r);
    public abstract List<object> AllRelations(Predicate<object> filter = null);
    public abstract List<object> AllObjects(Predicate<object> filter = null);
    public abstract PrologSolution Related(object a, object b, object r);
    public abstract PrologSolution SolveA(object b, object r, Predicate<object> cnd = null);
    public abstract PrologSolution SolveB(object a, object r, Predicate<object> cnd = null);
    public abstract PrologSolution SolveR(object a, object b, Predicate<object> cnd = null);
  }
}
