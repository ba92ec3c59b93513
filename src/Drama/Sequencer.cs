/*
 * Interns sequences of objects, giving each distinct list a stable integer id. Nested sequences
 * are interned first and stored as their Sequence objects. A list with the same members as an
 * earlier one but in a different order is linked through parent to the first sequence with that
 * member set.
 */
using System.Collections.Generic;

namespace Drama {
  internal class Sequencer<O> where O : class {
    Dictionary<HashSet<O>, Sequence> sets = new Dictionary<HashSet<O>, Sequence>(new HashSetComparer<O>());
    Dictionary<IEnumerable<O>, Sequence> lists = new Dictionary<IEnumerable<O>, Sequence>(new EnumerableComparer<O>());
    List<Sequence> sequences = new List<Sequence>();

    public class Sequence: IMeta {
      public HashSet<O> set;
      public Sequence parent;
      public List<O> list;
      public int id;
    }

    public Sequencer() {}

    public Sequence Get(int id) {
      return sequences[id];
    }

    public int Set(IEnumerable<O> org) {
      Sequence res = null;
      List<O> l = new List<O>();
      foreach (var o in org) {
        if (o is IEnumerable<O>) {
          // The nested sequence is interned, and its Sequence object is cast to O and stored.
          l.Add(Get(Set(o as IEnumerable<O>)) as O);
        } else {
          l.Add(o);
        }
      }
      if (lists.TryGetValue(l, out res)) return res.id;
      res = new Sequence() { id = sequences.Count };
      res.list = l;
      res.set = new HashSet<O>(l);
      sequences.Add(res);
      lists.Add(res.list, res);
      Sequence parent = null;
      // The first list with a given member set owns that set. Later lists point to it through
      // parent and drop their own set; for example, [x,y] and then [y,x].
      if (sets.TryGetValue(res.set, out parent)) {
        res.parent = parent;
        res.set = null;
      } else {
        sets.Add(res.set, res);
      }
      return res.id;
    }
  }
}
