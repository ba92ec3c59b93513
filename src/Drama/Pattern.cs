/*
 * Matches text against a template with bracketed fields and prints the template back, using an
 * IServer to turn each field into a condition and to select values for it. PermanentElement links
 * each element to a chain of past versions that share one root id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Engine;

namespace Drama {
internal class Pattern<T,C> {
	public IServer<T,C> server;
	/// <summary>
	/// server must be set before parsing, since AddField calls server.Condition for each [field];
	/// each field becomes '@', so "take [item] from [place]" splits into "take ", " from " and "".
	/// </summary>
	public Pattern(IServer<T,C> s, string pat, bool ver=false) {
		verify       = ver;
		server        = s;
    pattern=Sentence.Parse(pat,'[',']',AddField,true).Split('@');
	}
	public bool verify;
	/// <summary>
	/// Puts each field's selection for a null input between the literal segments.
	/// </summary>
	public string Print(IServer<T,C> server) { 
    string res = pattern[0];
    for (var n=0;n<fields.Count;n++) {
      res += server.Select(fields[n], null).ToListing();
      res += pattern[n+1];
    }
	  return res;
	}
	public List<IEnumerable<T>> Match(string pat) { return Match(server, pat); }
	/// <summary>
	/// For "take lamp from box", "take " is stripped, item gets the text up to the first " from ",
	/// and place, whose next segment is empty, gets the rest. A missing segment or leftover text
	/// returns null, and with verify set so does an empty selection.
	/// </summary>
	public List<IEnumerable<T>> Match(IServer<T,C> server, string pat) { 
    var res = new List<IEnumerable<T>>();
    if (!string.IsNullOrEmpty(pattern[0])) {
      if (!pat.StartsWith(pattern[0])) return null;
      pat = pat.Substring(pattern[0].Length);
    }
    for (var n=0; n<fields.Count; n++) {
      string use = pat;
      if (n+1 < pattern.Length) {
        string pns = pattern[n+1];
        var    ix  = pns.Length == 0 ? pat.Length : pat.IndexOf(pns);
        if (ix<0) return null;
        use = pat.Substring(0,ix);
        pat = pat.Substring(ix+pns.Length);
      }
      var rs = server.Select(fields[n], use);
      if (verify) { if (rs==null || rs.Count()==0) return null; }
      res.Add(rs);
    }
    if (pat.Length>0) return null;
		return res;
	}
	List<C>   fields = new List<C>();
	string[] pattern;
	string AddField(string fld) {	fields.Add(server.Condition(fld)); return "@";	}
}

/// <summary>
/// Each instance registers its own id; ones built from a past element share its root id and lock it
/// until Disconnect.
/// </summary>
internal class PermanentElement : Element {
  public PermanentElement() {
    elem_id = elem_root_id = register_id(this);
    root_element = this;
  }
  /// <summary>
  /// Copies the past element's details except values starting with '*'.
  /// </summary>
  public PermanentElement(PermanentElement pst, bool det=true) { 
    elem_root_id=pst.elem_root_id; elem_id=register_id(this); past_element=pst; root_element=pst.root_element;
    pst.locked++;
    if (det) {
      if (details==null) details = new Dictionary<string,string>();
      if (pst.details!=null) foreach (var kv in pst.details) if (kv.Value[0]!='*') details.Add(kv.Key, kv.Value);
    }
  }
  public int   locked = 0;
  public PermanentElement past { get { return past_element; } }
  public PermanentElement root { get { return root_element; } }
  public string              id { get { return elem_id; } }
  public string         root_id { get { return elem_root_id; } }
  /// <summary>
  /// Values starting with '+' are added and other values not starting with '*' are unioned; both
  /// drop the value's first character.
  /// </summary>
  public void InheritDetails(PermanentElement pst) {
    if (pst.details!=null) { foreach (var kv in pst.details) {
      	  if (kv.Value[0]=='+') this.AddDetail(kv.Key, kv.Value.Substring(1), ' ');
      else if (kv.Value[0]!='*') this.UnionDetail(kv.Key, kv.Value.Substring(1), ' ');
    } }
  }
  public bool Same(PermanentElement oth) { return elem_root_id==oth.elem_root_id; }
  /// <summary>
  /// Releases the lock on the past element; with reroot it also cuts the link and becomes its own
  /// root, though root_id keeps its old value, so Same still matches the old chain.
  /// </summary>
  public virtual PermanentElement Disconnect(bool reroot=false) {
    if (past!=null) { past_element.locked--; if (reroot) { past_element=null; root_element = this; } }
		return this;
  }
	/// <summary>
	/// Collects from the oldest past element first, comma-joined; returns null when no level yields
	/// anything.
	/// </summary>
	public string DetailCollectKind(string flt) {
		string p = null;
		if (past!=null) p = past.DetailCollectKind(flt);
		var t = TypeDetailCollect(flt);
		if (t!=null) { if (p==null) p=t; else p+=","+t; }
		return p;
	}
  private string elem_id, elem_root_id;
  private PermanentElement past_element, root_element;
}
}
