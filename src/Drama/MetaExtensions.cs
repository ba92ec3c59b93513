/*
 * Converts arbitrary objects to the engine's roles and nodes. An object that is an INode or an
 * IRole, or that has a Virtual registered in table under its unique id, resolves to a node and
 * that node's root. The As* casts fall back to that root when the object itself lacks the wanted
 * interface. BeNode registers a Virtual for objects that have no node, so later AsNode and AsRoot
 * calls find it. The class also supplies word, string, id and listing helpers built on the lexicon
 * and on Element ids.
 */
using System.Collections.Generic;
using System;
using Engine;
using System.Linq;

namespace Drama
{
  static class MetaExtensions
  {
    /// <summary>
    /// Keyed by toUniqueId, so two objects of the same type with equal ToString text share one
    /// Virtual.
    /// </summary>
    static Dictionary<string, Virtual> table = new Dictionary<string, Virtual>();
    class Sequence { public List<object> list; public string id;
      public Sequence(IEnumerable<object> l) { list = l.ToList(); }
      public override string ToString() { return id; }
      public IEnumerable<O> AsList<O>(Predicate<O> flt = null) { if (flt == null) return list.Cast<O>(); return list.Cast<O>().Where(o => flt(o)); }
    }
    static Dictionary<HashSet<object>, Dictionary<List<object>, ISequence>> sequence = new Dictionary<HashSet<object>, Dictionary<List<object>, ISequence>>();

    public static object ToMeta(this string self, out string func) { return Global.Lexicon.Meta(self, out func); }
    public static object ToMeta(this string self) { return Global.Lexicon.Meta(self); }

    public static INode AsNode(this object self) { if (self is INode) return self as INode; var r = asRole(self); if (r != null) return r.node; return null; }
    public static IMeta AsRoot(this object self) { if (self is INode) return (self as INode).root; var r = asRole(self); if (r != null) return r.node.root; return null; }
    public static IMeta AsMeta(this object self) { return self as IMeta ?? self.AsRoot(); }
    public static IMeta AsRole(this object self) { return self as IRole ?? self.AsRoot() as IRole; }
    public static IActor AsAgent(this object self) { return self as IActor ?? self.AsRoot() as IActor; }
    public static IElement AsElement(this object self) { return self as IElement ?? self.AsRoot() as IElement; }
    public static IThing AsThing(this object self) { return self as IThing ?? self.AsRoot() as IThing; }
    public static IRelation AsRelation(this object self) { return self as IRelation ?? self.AsRoot() as IRelation; }
    public static IReality AsReality(this object self) { return self as IReality ?? self.AsRoot() as IReality; }
    public static ICondition AsCondition(this object self) { return self as ICondition ?? self.AsRoot() as ICondition; }
    public static string ToWord(this object self, string op = "word", char mode = ' ') { var w = Global.Lexicon.Word(self.AsMeta(), op) ?? self.ToString(); if (mode == Grammar.Gen) w = w + "'s"; return w; }
    public static string ToString(this object self, string op, char mode = ' ') { return (op != null && self.AsThing() != null) ? self.AsThing().ToString(op, mode) : self.ToString(); }
    /// <summary>
    /// Permanent elements get their id wrapped in '@' characters on both sides; other objects get
    /// their type name followed by their ToString text in brackets.
    /// </summary>
    public static string ToUniqueId(this object self) { var s = self.AsElement() as PermanentElement; if (s == null) return toUniqueId(self); return "@" + s.id + "@"; }
    public static string ToUniqueName(this object self) { var s = self.AsRole() as Role; if (s == null) return self.ToString(); return s.unique_name; }

    public static bool Is(this object self, ICondition cnd) { return cnd.Match(self); }
    public static bool Is(this object self, Predicate<object> cnd) { return cnd == null || cnd(self); }
    /// <summary>
    /// A null oth, or the same reference, always matches; otherwise oth must be a condition that
    /// matches self.
    /// </summary>
    public static bool Is(this object self, object oth) { if ((oth == null) || (self == oth))  return true; if (oth.AsCondition() != null) return oth.AsCondition().Match(self); return false; }

    public static IActor BeAgent(this object self) { return null; }
    /// <summary>
    /// Only objects that AsNode cannot resolve get a Virtual; once one is registered, asRole finds
    /// it in table, and later calls return the same node.
    /// </summary>
    public static INode BeNode(this object self) { var n = self.AsNode(); if (n == null) { var v = table.Set(toUniqueId(self), () => new Virtual()); n = v.node; v.m = self; } return n; }
    public static ISequence AsSequence(this IEnumerable<object> seq) { return null; }

    public static string ToListingOp<obj>(this IEnumerable<obj> col, string op = "unique name", char mode = ' ', string comma = ",", string and = ",") where obj:Element
    {
      var l = new List<string>();
      foreach (var k in col)
      {
        // Entries whose op string is null are left out of the listing.
        var v = k.ToString(op, mode);
        if (v != null) l.Add(v);
      }
      return l.ToListing(comma, and);
    }

    static string toUniqueId(object self) { return self.GetType().ToString() + "[" + self.ToString() + "]"; }
    static string toUniqueId(IEnumerable<object> seq) { return seq.Select(o => ToUniqueId(o)).ToListing("@@@@", "@@@@"); }
    static IRole asRole(object self) { return self as IRole ?? table.Get(toUniqueId(self)); }

    class Virtual : IMeta, IRole
    {
      public object m;
      /// <summary>
      /// The node is made once here, with this Virtual as its owner, and NewNode returns that same
      /// node.
      /// </summary>
      public Virtual() { n = Global.NewNode(this); }
      public INode node { get { return n; } }
      readonly INode n;
      public INode NewNode() { return n; }

    }
  }
}
