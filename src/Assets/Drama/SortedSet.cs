using System.Collections.Generic;

namespace Drama {
  class SortedSet<T> where T: class {
    private IComparer<T> comparer;
    
    public SortedSet(IComparer<T> cmp) {
      comparer = cmp;
    }
    
    public void Add(T itm) {
    }
    
    public void Remove(T itm) {
    }
    
    public T Min {
      get {
        return null;
      }
    }
    
    public int Count {
      get {
        return 0;
      }
    }
  }
}
