using System.Collections.Generic;
using System.Linq;
using Engine;

namespace Drama {
  /// <summary>
  /// Facts (a relates to b by r), indexed by each pair of their parts.
  /// </summary>
  internal class RealityHash {
    /// <summary>
    /// Each fact is stored in all three indexes, so any lookup with two known parts is a single
    /// dictionary hit. Add and Remove must touch all three to keep them in step.
    /// </summary>
    readonly Dictionary<(object, object), HashSet<object>> byAR = new Dictionary<(object, object), HashSet<object>>();
    readonly Dictionary<(object, object), HashSet<object>> byBR = new Dictionary<(object, object), HashSet<object>>();
    readonly Dictionary<(object, object), HashSet<object>> byAB = new Dictionary<(object, object), HashSet<object>>();

    public void Add(object a, object b, object r) {
      // The sets are HashSets, so adding the same fact twice has no further effect.
      byAR.Set((a, r), () => new HashSet<object>()).Add(b);
      byBR.Set((b, r), () => new HashSet<object>()).Add(a);
      byAB.Set((a, b), () => new HashSet<object>()).Add(r);
    }

    /// <summary>
    /// The getters hand back a new empty set when a key is missing, so removing a fact that was
    /// never added changes nothing.
    /// </summary>
    public void Remove(object a, object b, object r) {
      Related(a, r).Remove(b);
      Relating(b, r).Remove(a);
      Relations(a, b).Remove(r);
    }

    // every b that a relates to by r
    public HashSet<object> Related(object a, object r) { return byAR.Get((a, r)) ?? new HashSet<object>(); }

    // every a that relates to b by r
    public HashSet<object> Relating(object b, object r) { return byBR.Get((b, r)) ?? new HashSet<object>(); }

    // every r by which a relates to b
    public HashSet<object> Relations(object a, object b) { return byAB.Get((a, b)) ?? new HashSet<object>(); }

    /// <summary>
    /// Enumerates byAB only, so each fact appears once. The query is lazy and reflects changes made
    /// before it is enumerated.
    /// </summary>
    public IEnumerable<(object a, object b, object r)> All {
      get { return from f in byAB from r in f.Value select (f.Key.Item1, f.Key.Item2, r); }
    }
  }
}
