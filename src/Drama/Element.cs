/*
 * Stores named details as strings with a leading flag character, falls back to the element's type
 * for details it lacks, and offers static queries over a shared list of permanent elements.
 * SetDetail writes and Detail reads the same dictionary, with Detail stripping the flag.
 * Comma-separated values act as lists for the selection and Matrix helpers. Select, SelectOr,
 * SelectAnd and Collect filter either that shared list or a given sequence by detail values.
 * register_id and ElementFromId share a static directory that maps string ids to permanent
 * elements.
 */
using System;
using System.Collections.Generic;
using Engine;
using System.Linq;

namespace Drama
{
  class Element : IMeta, IThing, IElement
  {
    // detail name to value list, each value prefixed with a flag character
    protected Dictionary<string, string> details;
    /// <summary>
    /// Source of fallback values and of the Type* and IsDetailType* answers; while it is null,
    /// those return null or false.
    /// </summary>
    public TypeElement element_type;

    public List<string> kinds { get { return this.DetailAsStrings("kinds"); } }
    public string type { get { return Detail("type"); } }
    public string name { get { return Detail("name"); } set { SetDetail("name", value); } }

    public Element() { }

    public IElement root { get { return this; } }
    public virtual string ToLongString() { return ToString("name"); }
    public virtual string ToShortString() { return ToString("name"); }

    public virtual string ToString(string op, char mode = ' ') { return Detail(op); }

    public override string ToString() { return name + "[" + type + "]"; }

    #region details

    public List<string> Details { get { return details == null ? new List<string>() : new List<string>(details.Keys); } }

    public virtual IElement ClearDetail(string n)
    {
      if (details != null) details.Remove(n);
      return this;
    }

    /// <summary>
    /// set the value of a property name to a value, possibly prepending with + or - or ~
    /// </summary>
    public virtual IElement SetDetail(string n, string v, char flag = ' ', bool add = false)
    {
      // A null value removes the detail, except when appending, where it changes nothing.
      if (v == null)
      {
        if (add) return this;
        return this.ClearDetail(n);
      }
      if (details == null)
        details = new Dictionary<string, string>();

      // Appending keeps the stored flag and adds a comma entry: SetDetail("kinds","room") stores "
      // room", then an add of "hall" gives " room,hall". Replacing keeps the old flag when flag is
      // a space, and otherwise stores the new one.
      if (details.ContainsKey(n))
      {
        // to add, append with first using a comma
        if (add)
          details[n] += "," + v;
        else
          details[n] = ((flag == ' ') ? details[n][0] : flag) + v;
      }
      else
        details.Add(n, flag + v);
      return this;
    }

    public string TypeDetail(string det)
    {
      if (element_type != null) return element_type.Detail(det);
      return null;
    }

    public bool TypeBool(string det)
    {
      if (element_type != null) return element_type.DetailBool(det);
      return false;
    }

    public string TypeDetailCollect(string flt, ref string typs)
    {
      if (element_type != null) return element_type.DetailCollect(flt, ref typs);
      return null;
    }

    public string TypeDetailCollect(string flt)
    {
      if (element_type != null) return element_type.DetailCollect(flt);
      return null;
    }

    /// <summary>
    /// Get the prefix flag on a detail
    /// </summary>
    public virtual char DetailFlag(string n)
    {
      string v;
      // The first character of the stored string is the flag; '0' marks a detail absent on this
      // element, even if the type supplies one.
      if (details != null && details.TryGetValue(n, out v)) return v[0];
      return '0';
    }

    /// <summary>
    /// get the value of a property name as a string, or null if it has no property
    /// </summary>
    public virtual string Detail(string n)
    {
      string v;
      // Substring(1) drops the flag, so a stored " room,hall" reads as "room,hall".
      if (details != null && details.TryGetValue(n, out v))
        return v.Substring(1);

      // Consulted only when the element has no value of its own, so an own detail shadows the
      // type's.
      if (element_type != null)
        return element_type.ElementDetail(this, n);

      return null;
    }

    public bool IsTypeAnyKind(string kinds, char sep = ',') { if (element_type != null) return element_type.IsAnyKind(kinds, sep); return false; }
    public bool IsDetailType(string det, string val) { if (element_type != null) return element_type.IsDetail(det, val); return false; }
    public bool IsDetailTypeAny(string det, string val) { if (element_type != null) return element_type.IsDetailAny(det, val); return false; }
    public bool IsDetailTypeAll(string det, string val) { if (element_type != null) return element_type.IsDetailAll(det, val); return false; }
    #endregion

    #region selection
    public static List<Element> Select() { return new List<Element>(permanent_elements); }
    public static List<obj> Select<obj>() where obj : Element
    {
      return Element.Select<obj>(permanent_elements);
    }

    public static List<obj> Select<obj>(IEnumerable<Element> e)
      where obj : Element
    {
      var r = new List<obj>();
      foreach (var k in e) if (k is obj) r.Add(k as obj);
      return r;
    }

    public static List<Element> Select(string det, string val, bool not = false)
    {
      return Element.Select<Element>(det, val, not);
    }

    public static List<obj> Select<obj>(string det, string val, bool not = false)
      where obj : Element
    {
      return Element.Select<obj>(Element.Select<Element>(det, val, permanent_elements, not));
    }

    public static List<obj> Select<obj>(string det, string val, IEnumerable<Element> src, bool not = false)
      where obj : Element
    {
      return Select(det, val, Select<obj>(src), not);
    }

    /// <summary>
    /// Keeps entries whose detail list contains val as a whole entry. With not set, it keeps those
    /// whose list lacks val, including elements that have no such detail.
    /// </summary>
    public static List<obj> Select<obj>(string det, string val, IEnumerable<obj> src, bool not = false)
      where obj : IElement
    {
      var r = new List<obj>();
      foreach (var k in src)
      {
        if (not ? !k.IsDetail(det, val) : k.IsDetail(det, val))
          r.Add(k);
      }
      return r;
    }

    public static List<obj> SelectOr<obj>(string det, string val)
      where obj : Element
    {
        return SelectOr<obj>(det, val, permanent_elements);
    }

    public static List<obj> SelectOr<obj>(string det, string val, IEnumerable<Element> src)
      where obj : Element
    {
      // val is split on commas, and an element is kept once if any piece matches; SelectAnd below
      // instead requires every piece to match.
      var s = val.Split(',');
      var r = new List<obj>();
      foreach (var k in src)
        foreach (var o in s) 
          if (k is obj && k.IsDetail(det, o))
          {
            r.Add(k as obj);
            break;
          }
      return r;
    }

    public static List<obj> SelectAnd<obj>(string det, string val)
      where obj : Element
    {
      return SelectAnd<obj>(det, val, permanent_elements);
    }

    public static List<obj> SelectAnd<obj>(string det, string val, IEnumerable<Element> src)
      where obj : Element
    {
      var s = val.Split(',');
      var r = new List<obj>();
      foreach (var k in src)
      {
        if (k is obj)
        {
          var o = true;
          foreach (var p in s)
            if (!k.IsDetail(det, p)) { o = false; break; }
          if (o) r.Add(k as obj);
        }
      }
      return r;
    }

    /// <summary>
    /// Evaluates a filter script. '|' and ',' both union the results of their parts, and each ','
    /// part starts again from all of src. '+' narrows the candidates step by step, and a leading
    /// '!' negates a term. 'name=value' switches the detail tested for that term and for later ones
    /// in the same '|' part. Example: "room+!dark|door" keeps items whose kinds include room but
    /// not dark, plus those that include door.
    /// </summary>
    public static List<obj> Collect<obj>(string script, IEnumerable<obj> src, string det = "kinds") where obj : IElement
    {
      if (src == null) return new List<obj>();
      if (string.IsNullOrEmpty(script)) return new List<obj>(src); // if no script, accept everything
      var r = new List<obj>();

      // | or
      foreach (var s in Sentence.Split(script, '|'))
      {
        // Reset for each '|' part, so a detail name set by '=' does not carry into the next
        // alternative.
        var d = det;
        // , and
        foreach (var a in Sentence.Split(s, ','))
        {
          // + and then
          var b = new List<obj>(src);
          foreach (var t in Sentence.Split(a, '+'))
          {
            var w = Sentence.Split(t, '=');
            if (w.Length > 1)
            {
              d = w[0];
              w[0] = w[1];
            }
            var q = w[0];
            var n = (q[0] == '!');
            if (n) q = q.Substring(1);

            b = Select(d, q, b, n);
          }
          // Contains keeps each element at most once in the result, in the order first found.
          foreach (var k in b) 
            if (!r.Contains(k))
              r.Add(k);
        }
      }
      return r;
    }
      
    #endregion

    #region permanent elements
    static List<Element> permanent_elements = new List<Element>();
    static Dictionary<string, PermanentElement> directory = new Dictionary<string, PermanentElement>();

    /// <summary>
    /// only permanent objects need to be tracked and given ids because
    /// they need to be referenced, everything else can be refered to by their object reference
    /// </summary>
    protected static string register_id(PermanentElement p)
    {
      // Ids are the directory size at registration, giving "0", "1", "2" in order; a repeated id
      // would make Add throw.
      string s = directory.Count.ToString();
      directory.Add(s, p);
      return s;
    }

    public static PermanentElement ElementFromId(string id)
    {
      PermanentElement e;
      // Null or unknown ids give null rather than throwing.
      if (id != null && directory.TryGetValue(id, out e))
        return e;
      return null;
    }
    #endregion

    /// <summary>
    /// Builds rows from details named grp, then the separator, then a column name. A detail
    /// "size.wide" holding "a|b" under grp "size" becomes the row ["wide","a","b"]. Keys without
    /// the separator or with another prefix are skipped.
    /// </summary>
    public List<List<string>> Matrix(string grp, bool trim = false, char sep = '.', char lst = '|')
    {
      var min = 1000000;
      var l = new List<List<string>>();
      if (details != null)
        foreach (var d in details)
        {
          var k = d.Key;
          var n = k.IndexOf(sep);
          if (n < 0) continue; // there must be a matrix
          k = k.Substring(0, n);
          if (k != grp) continue;
          var v = d.Key.Substring(n + 1);
          var m = new List<string>();
          m.Add(v);
          m.AddRange(d.Value.Substring(1).Split(lst));
          min = System.Math.Min(min, m.Count);
          l.Add(m);
        }
      // to make a rectangle, we trim all the subparts of the matrix to the minimum one
      if (trim)
      {
        foreach (var m in l)
          if (m.Count > min)
            m.RemoveRange(min, m.Count - min);
      }
      return l;
    }

    /// <summary>
    /// Like the grouped Matrix, but the group is chosen by rel: a prefix qualifies when rel's det
    /// list holds any or all of its comma pieces, as set by all. After the first matching prefix,
    /// rows with any other prefix are skipped, so at most one group is returned.
    /// </summary>
    public List<List<string>> Matrix(string det, Element rel, bool trim = false, bool all = false, char sep = '.', char lst = '|')
    {
      var min = 1000000;
      var l = new List<List<string>>();
      string last = null;
      if (details != null)
        foreach (var d in details)
        {
          var k = d.Key;
          var v = string.Empty;
          var n = k.IndexOf(sep);
          if (n < 0) continue; // there must be a matrix
          v = k.Substring(n + 1); 
          k = k.Substring(0, n);
          if ((last != null) && (k != last)) continue; if (all ? rel.IsDetailAll(det, k) : rel.IsDetailAny(det, k))
          {
            var m = new List<string>();
            m.Add(v);
            m.AddRange(d.Value.Substring(1).Split(lst));
            min = System.Math.Min(min, m.Count);
            l.Add(m);
            last = k;
          }
        }
      if (trim)
      {
        foreach (var m in l)
          if (m.Count > min)
            m.RemoveRange(min, m.Count - min);
      }
      return l;
    }
    public static List<string> MakeList(string str)
    {
      return Paragraph.MakeFlags(str, ',');
    }
  }
}
