/*
 * Compares hash sets by their members regardless of order. The hash XORs the element hashes, so
 * equal sets always get the same hash.
 */
using System.Collections.Generic;

namespace Drama {
  internal class HashSetComparer<T> : IEqualityComparer<HashSet<T>> {
    public HashSetComparer() { }
    public bool Equals(HashSet<T> x, HashSet<T> y) {
      return x.SetEquals(y);
    }

    public int GetHashCode(HashSet<T> obj) {
      int result = 0;
      foreach (var v in obj) {
        result = result ^ v.GetHashCode();
      }
      return result;
    }
  }
}
