/*
 * Lets sequences serve as dictionary keys by content. Two sequences are equal when their elements
 * match in order. The hash XORs the element hashes, so it ignores order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Drama {
  internal class EnumerableComparer<T>: IEqualityComparer<IEnumerable<T>> {
    public EnumerableComparer() {}
    public bool Equals(IEnumerable<T> x, IEnumerable<T> y) {
      return x.SequenceEqual(y);
    }

    public int GetHashCode(IEnumerable<T> obj) {
      int result = 0;
      foreach (var v in obj) {
        result = result ^ v.GetHashCode();
      }
      return result;
    }
  }
}
