/*
 * Finds the cheapest routes over a graph whose edges come from the exits delegate, using a
 * cost-ordered search in the style of Dijkstra's algorithm. Path fills flood with one PathNode per
 * reached location, and each node links back through from toward the start. The connected property
 * and Flood both read that map, so Path must run before either is used.
 */
using System;
using System.Collections.Generic;
using Engine;

namespace Drama
{
  class Connector<tloc,texit> where tloc:class
  {
    // this function when given a location gives back a set of exits from it
    public Exits exits;

    public Connector(Exits e = null) { exits = e; }
    public class PathNode
    {
      static int created = 0;
      /// <summary>
      /// Creation sequence taken from the shared static counter; it breaks cost ties so the
      /// SortedSet never treats two distinct nodes as equal and drops one.
      /// </summary>
      internal readonly int order;
      public tloc loc;
      public texit exit;
      public int cost = 0;
      public PathNode from = null;
      public PathNode(tloc l) { loc = l; order = created++; }
      public override string ToString()
      {
        return cost + ": " + (from == null ? "@" : from.loc.ToString()) + " (" + exit + ") " + loc;
      }
    }

    public class Exit
    {
      public tloc from;
      public tloc to;
      public texit exit;
      public int cost;
      public Exit (tloc f, texit e, tloc t, int c = 1) { from = f;  to = t; exit = e; cost = c; }
    }
    public delegate List<Exit> Exits(tloc loc);
    public Dictionary<tloc, PathNode> flood;

    public List<tloc> connected { get { return new List<tloc>(flood.Keys); } }

    /// <summary>
    /// Orders by accumulated cost, then by creation order; for example, two nodes of cost 3 with
    /// orders 5 and 7 put order 5 first.
    /// </summary>
    class comparer : IComparer<PathNode> { public int Compare(PathNode a, PathNode b) { if (a.cost != b.cost) return a.cost - b.cost; return a.order.CompareTo(b.order); } }
    public PathNode Path(tloc f, tloc t = null)
    {
      flood = new Dictionary<tloc, PathNode>();
      var n = new PathNode(f);
      flood.Add(f, n);
      var todo = new SortedSet<PathNode>(new comparer());
      todo.Add(n);

      while (todo.Count > 0)
      {
        n = todo.Min;
        todo.Remove(n);
        // Locations compare by reference because tloc is constrained to class. With no target the
        // search reaches every connected location and then returns null.
        if (t != null && n.loc == t) return n;

        foreach (var e in this.exits(n.loc))
        {
          var c = n.cost + e.cost;
          PathNode m;
          if (flood.TryGetValue(e.to, out m))
          {
            if (m.cost > c)
            {
              // The node must leave the set before its cost changes, or the set's ordering breaks;
              // nodes already taken out of the set are not put back.
              var queued = todo.Remove(m);
              m.cost = c;
              m.from = n;
              m.exit = e.exit;
              if (queued) todo.Add(m);
            }
          }
          else
          {
            m = new PathNode(e.to);
            m.cost = c;
            m.from = n;
            m.exit = e.exit;
            flood.Add(e.to, m);
            todo.Add(m);
          }
        }
      }
      return null;
    }

    public SortedSet<PathNode> Flood() { var r = new SortedSet<PathNode>(new comparer()); foreach (var n in flood.Values) r.Add(n); return r; }
  }
}
