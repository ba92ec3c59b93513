/*
 * Builds the typed detail API as extension methods on top of IElement's string-based SetDetail and
 * Detail. Setters turn booleans, ids, lists and objects into strings, and the Add variants pass
 * add as true so values are appended as comma entries. Getters split the stored string on commas
 * and convert the entries back to counts, ints, times, or permanent elements looked up by id. The
 * Is* tests, Tags, Test and History build on those getters and on Element.Collect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Engine;

namespace Drama
{
  static class ElementExtensions
  {
    #region details
    /// <summary>
    /// True stores "yes", which DetailBool checks for; false passes null, which clears the detail,
    /// or does nothing when add is set.
    /// </summary>
    public static IElement SetDetailBool(this IElement self, string n, bool e = true, char flag = ' ', bool add = false) { return self.SetDetail(n, e ? "yes" : null, flag, add); }
    public static IElement SetDetailID(this IElement self, string n, PermanentElement e, char flag = ' ', bool add = false) { return self.SetDetail(n, (e == null) ? null : e.id, flag, add); }
    public static IElement SetDetailParse(this IElement self, string n, PermanentElement e, string str, char flag = ' ', bool add = false) { return self.SetDetail(n, (e == null) ? null : e.ToString(str), flag, add); }
    public static IElement SetDetailObj<obj>(this IElement self, string n, obj v, char flag = ' ', bool add = false) { return self.SetDetail(n, v.ToString(), flag, add); }
    public static IElement SetDetailList<obj>(this IElement self, string n, List<obj> v, char flag = ' ', bool add = false) { return self.SetDetail(n, (v == null) ? null : v.ToListing(), flag, add); }
    public static IElement SetDetailList<obj>(this IElement self, string n, List<obj> v, string str, char flag = ' ', bool add = false) where obj : PermanentElement { return self.SetDetail(n, (v == null) ? null : v.ToListingOp(str), flag, add); }
    public static IElement SetDetailListID<obj>(this IElement self, string n, List<obj> v, char flag = ' ', bool add = false) where obj : PermanentElement { return self.SetDetailList(n, v, "id", flag, add); }
    public static IElement AddDetailID(this IElement self, string n, PermanentElement e, char flag = ' ') { return self.SetDetailID(n, e, flag, true); }
    public static IElement AddDetail(this IElement self, string n, string v, char flag = ' ') { return self.SetDetail(n, v, flag, true); }
    public static IElement AddDetailObj<obj>(this IElement self, string n, obj v, char flag = ' ') { return self.SetDetailObj(n, v, flag, true); }
    public static IElement AddDetailList<obj>(this IElement self, string n, List<obj> v, char flag = ' ') { return self.SetDetailList(n, v, flag, true); }
    public static IElement AddDetailList<obj>(this IElement self, string n, List<obj> v, string str, char flag = ' ') where obj : PermanentElement { return self.SetDetailList(n, v, str, flag, true); }
    public static IElement AddDetailListID<obj>(this IElement self, string n, List<obj> v, char flag = ' ') where obj : PermanentElement { return self.SetDetailListID(n, v, flag, true); }
    public static IElement UnionDetail(this IElement self, string n, string v, char flag = ' ')
    {
      // A '-' flag blocks any union on this detail.
      if (self.DetailFlag(n) == '-') return self; // forbidden
      var d = self.DetailAsStrings(n);
      // Only pieces not already present before the call are appended; for example, a stored "a,b"
      // with v "b,c" becomes "a,b,c".
      foreach (var s in v.Split(','))
        if ((d == null) || (!d.Contains(s)))
          self.AddDetail(n, s);
      return self;
    }
    public static bool DetailBool(this IElement self, string n) { return self.Detail(n) == "yes"; }
    public static int DetailCount(this IElement self, string det) { var v = self.DetailAsStrings(det); if (v != null) return v.Count; return 0; }
    public static StringList DetailAsStringList(this IElement self, string n) { string v = self.Detail(n); if (v != null) return new StringList(v, ','); return null; }
    public static List<string> DetailAsStrings(this IElement self, string n) { string v = self.Detail(n); if (v == null) return null; var r = new List<string>(); foreach (var s in v.Split(',')) r.Add(s); return r; }
    /// <summary>
    /// The detail must hold a single id; an unknown id, or an element of another type, gives null.
    /// </summary>
    public static o DetailAs<o>(this IElement self, string n) where o : PermanentElement { string v = self.Detail(n); if (v == null) return null; PermanentElement e = PermanentElement.ElementFromId(v); if (e == null || !(e is o)) return null; return e as o; }
    public static PermanentElement DetailAs(this IElement self, string n) { return self.DetailAs<PermanentElement>(n); }
    /// <summary>
    /// Ids that do not resolve, or resolve to another type, become null entries, so the array keeps
    /// the detail's length and order.
    /// </summary>
    public static obj[] DetailAsArray<obj>(this IElement self, string n) where obj : PermanentElement { var v = self.DetailAsStrings(n); if (v != null) { var r = new obj[v.Count]; for (int i = 0; i < v.Count; i++) r[i] = PermanentElement.ElementFromId(v[i]) as obj; return r; } return null; }
    public static List<obj> DetailAsList<obj>(this IElement self, string n) where obj : PermanentElement { var v = self.DetailAsStrings(n); if (v != null) { var r = new List<obj>(); for (int i = 0; i < v.Count; i++) r.Add(PermanentElement.ElementFromId(v[i]) as obj); return r; } return null; }
    public static PermanentElement[] DetailAsArray(this IElement self, string n) { return self.DetailAsArray<PermanentElement>(n); }
    public static List<PermanentElement> DetailAsList(this IElement self, string n) { return self.DetailAsList<PermanentElement>(n); }
    /// <summary>
    /// Any conversion failure leaves def, and an absent or empty detail also gives def.
    /// </summary>
    public static int DetailAsInt(this IElement self, string n, int def = 0) { string v = self.Detail(n); int r = def; if (!string.IsNullOrEmpty(v)) { v = v.LeftOf(','); try { r = System.Convert.ToInt32(v); } catch { } } return r; }
    public static DateTime DetailAsTime(this IElement self, string n, DateTime def) { string v = self.Detail(n); DateTime r = def; if (!string.IsNullOrEmpty(v)) { v = v.LeftOf(','); try { r = System.Convert.ToDateTime(v); } catch { } } return r; }
    public static string DetailCollect(this IElement self, string flt) { string typs = null; return self.DetailCollect(flt, ref typs); }
    /// <summary>
    /// Joins the values of each detail named in flt, in flt order, skipping absent ones. When typs
    /// is non-null on entry, it receives one detail name per collected entry. For example, flt
    /// "kinds,name" with kinds "room,hall", name "x" and typs "" gives "room,hall,x" and typs
    /// "kinds,kinds,name".
    /// </summary>
    public static string DetailCollect(this IElement self, string flt, ref string typs)
    {
      string v;
      var f = new StringList(flt, ',');
      string s = string.Empty;
      foreach (var t in f.list)
        if ((v = self.Detail(t)) != null)
        {
          if (s.Length > 0) { s += ","; if (typs != null) typs += ","; }
          s += v;
          if (typs != null)
          {
            typs += t;
            // Adds one extra copy of the name per comma in the value, so typs stays aligned with
            // the result entry for entry.
            for (int i = 0; i < v.Count(c => (c == ',')); i++)
              typs += "," + t;
          }
        }
      // Returns null, not an empty string, when nothing was found.
      if (s == string.Empty) return null;
      return s;
    }

    /// <summary>
    /// Returns the pieces of vals that are present in the det list, in vals order; an absent detail
    /// gives an empty list.
    /// </summary>
    public static List<string> DetailCross(this IElement self, string det, string vals) // vals is a list seperated by commas
    {
      var c = self.DetailAsStrings(det);
      var r = new List<string>();
      if (c == null) return r;
      foreach (var v in vals.Split(','))
        if (c.Contains(v))
          r.Add(v);
      return r;
    }

    public static string TagsAsString(this IElement self,  List<string> atribs = null, List<string> states = null)
    {
      return self.Tags(atribs, states).ToListing();
    }

    /// <summary>
    /// Gathers the list values of each detail named in atribs, plus the names of those states whose
    /// detail is "yes".
    /// </summary>
    public static List<string> Tags(this IElement self, List<string> atribs = null, List<string> states = null)
    {
      var seen = new List<string>();
      if (atribs != null) foreach (var a in atribs) seen.SetAdd(self.DetailAsStrings(a));
      if (states != null) foreach (var s in states) if (self.DetailBool(s)) seen.SetAdd(s);
      return seen;
    }

    public static bool IsType(this IElement self, string type) { var k = self.kinds; return k != null && k.Contains(type); }
    /// <summary>
    /// Matches whole list entries only, so val "ha" does not match a stored "hall".
    /// </summary>
    public static bool IsDetail(this IElement self, string det, string val) { var r = self.DetailAsStrings(det); if (r != null && r.Contains(val)) return true; return false; }
    public static bool IsDetailAny(this IElement self, string det, string val) { var r = self.DetailAsStrings(det); if (r == null) return false; foreach (var s in val.Split(',')) if (r.Contains(s)) return true; return false; }
    public static bool IsDetailAll(this IElement self, string det, string val)
    {
      var r = self.DetailAsStrings(det);
      if (r == null) return false; foreach (var s in val.Split(',')) if (!r.Contains(s)) return false; return true;
    }
    #endregion
    /// <summary>
    /// Runs Collect on a one-element list, so true means this element passes the script.
    /// </summary>
    public static bool Test(this IElement self, string script, string det = "kinds") 
    {
      return Element.Collect(script, new List<IElement> { self }, det).Count > 0;
    }
    /// <summary>
    /// Follows past from self until it reaches null or a past that is not an O, listing the newest
    /// first.
    /// </summary>
    public static IEnumerable<O> History<O>(this O self) where O:PermanentElement
    {
      var l = new List<O>();
      while (self != null)
      {
        l.Add(self);
        self = self.past as O;
      }
      return l;
    }
  }
}
