/*
 * Tracks the state of the text while narrative is generated: which roles have been named, which
 * titles have been shown, and which role each pronoun currently refers to. ActorName and
 * ActorsList read that state to choose between full names, short names, pronouns and the you/I
 * forms. They update the state as they go, so a second mention comes out shorter. Push and Pop
 * save and restore the state around nested text. ProcessWord makes verbs agree with the current
 * subject group held in they.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Drama {
  internal class Grammar : Element {
    public bool no_titles = true;
    public bool debug = false;
    public bool break_all = false;
    public bool reset_all = false;
    /// <summary>
    /// These case markers are passed as mode: genitive, accusative, and a space for nominative.
    /// </summary>
    public const char Gen = '\'';
    public const char Acc = '^';
    public const char Nom = ' ';
    public string it = null;
    public string she = null;
    public string he = null;
    public string word = null;
    public string you = null;
    public string I = null;
    public List<string> known = new List<string>();
    public Dictionary<string, string> known_title = new Dictionary<string, string>();
    public List<string> all = new List<string>();
    public List<string> all_titles = new List<string>();
    public List<string> unknown = new List<string>();
    public List<Role> all_in_text = new List<Role>();
    public List<Role> they = new List<Role>();
    public string longname = "long name";
    public string shortname = "short name";
    public string pronoun = "pronoun";
    public List<Role> pool = null;
    public Grammar stack = null;

    public Grammar() {}

    /// <summary>
    /// The stage's name-tracking lists are shared by reference, so names introduced here also count
    /// as known on the stage. The int parameter is ignored.
    /// </summary>
    public Grammar(Adventure.Stage t, int unused = 0) {
      pool = t.pool;
      known = t.known;
      all = t.all;
      unknown = t.unknown;
      all_titles = t.all_titles;
      known_title = t.known_title;
    }

    /// <summary>
    /// Without clone, the tracking collections are shared with src; with clone, they are copied.
    /// The they list is copied either way. debug, reset_all and stack are not carried over.
    /// </summary>
    public Grammar(Grammar src, bool clone = false) {
      no_titles = src.no_titles;
      break_all = src.break_all;
      it = src.it;
      he = src.he;
      she = src.she;
      you = src.you;
      I = src.I;
      they = new List<Role>(src.they);
      word = src.word;
      pool = src.pool;
      longname = src.longname;
      shortname = src.shortname;
      pronoun = src.pronoun;
      if (clone) {
        known = new List<string>(src.known);
        unknown = new List<string>(src.unknown);
        known_title = new Dictionary<string, string>(src.known_title);
        all = new List<string>(src.all);
        all_titles = new List<string>(src.all_titles);
      } else {
        known = src.known;
        unknown = src.unknown;
        known_title = src.known_title;
        all = src.all;
        all_titles = src.all_titles;
      }
    }

    /// <summary>
    /// Binds the pronoun that matches e's gender to e, keeping any existing binding unless force is
    /// set. Forcing he or she also clears the other one. A Person also becomes the only member of
    /// they.
    /// </summary>
    public void SetPronoun(Role e, bool force = false) {
      if (e.male) {
        if (he == null || force) he = e.unique_name;
        if (force) she = null;
      } else if (e.female) {
        if (she == null || force) she = e.unique_name;
        if (force) he = null;
      } else {
        if (it == null || force) it = e.unique_name;
      }
      if (e is Person) {
        they.Clear();
        they.Add(e);
      }
    }

    public void Reset() {
      you = I = she = he = it = null;
      they.Clear();
      word = null;
    }

    /// <summary>
    /// Pushes a snapshot of the current state. With clone true, the snapshot gets its own copies of
    /// the lists, so later changes here do not reach it.
    /// </summary>
    public void Push(bool clone = true) {
      var copy = new Grammar(this, clone);
      copy.stack = stack;
      stack = copy;
    }

    /// <summary>
    /// Restores the state from the top snapshot and removes it; an empty stack does nothing. After
    /// a Push without clone, the snapshot shares its lists with this instance, so entries added
    /// since then stay in place.
    /// </summary>
    public void Pop() {
      if (stack != null) {
        var src = stack;
        no_titles = src.no_titles;
        break_all = src.break_all;
        it = src.it;
        she = src.she;
        he = src.he;
        you = src.you;
        I = src.I;
        they = new List<Role>(src.they);
        word = src.word;
        pool = src.pool;
        longname = src.longname;
        shortname = src.shortname;
        pronoun = src.pronoun;
        known = src.known;
        unknown = src.unknown;
        known_title = src.known_title;
        all = src.all;
        all_titles = src.all_titles;
        stack = src.stack;
      }
    }

    /// <summary>
    /// The first mention uses the long form and marks the role as known; later mentions use the
    /// short form. When titles are on and the mention is nominative and not part of a list, the
    /// public role is appended each time it changes. "also" is added when another role has already
    /// shown that title.
    /// </summary>
    public string ActorName(Role cnt, string oplong = "long name", string opshrt = "short name", char mode = ' ', bool list = false) {
      string unm = cnt.unique_name;
      var nm = unm;
      if (known.Contains(unm)) {
        nm = cnt.ToString(opshrt, mode) + (debug ? " {" + cnt.role + "}" : String.Empty);
      } else {
        known.Add(unm);
        unknown.Remove(unm);
        nm = cnt.ToString(oplong, mode) + (debug ? "{" + cnt.role + "}" : String.Empty);
      }
      if (!no_titles && !list && mode == Nom && cnt.public_role != null) {
        string ti;
        string tit = cnt.PublicRole;
        if (known_title.TryGetValue(unm, out ti)) {
          if (ti == tit) return nm;
          known_title[unm] = tit;
        } else {
          known_title.Add(unm, tit);
        }
        if (all_titles.Contains(tit)) {
          nm += " (also " + tit + ")";
        } else {
          nm += " (" + tit + ")";
          all_titles.Add(tit);
        }
      }
      return nm;
    }
 
    public string ActorName(Role cnt, char mode, bool list = false) {
      string unm = cnt.unique_name;
      if (unm == you) return mode == Gen ? "your" : "you";
      if (unm == I) return mode == Gen ? "my" : mode == Acc ? "me" : "I";
      if (unm == it || unm == he || unm == she) return cnt.Pronoun(mode);
      return ActorName(cnt, longname, shortname, mode, list);
    }

    /// <summary>
    /// Two or more roles give they, them or their; one role uses its own Pronoun; an empty list
    /// gives an empty string.
    /// </summary>
    public string ActorsPronoun(List<Role> lst, char mode = ' ') {
      if (lst.Count > 1) {
        switch (mode) {
          case Acc:
            return "them";
          case Gen:
            return "their";
          default:
            return "they";
        }
      } else if (lst.Count == 1) {
        return lst[0].Pronoun(mode);
      }
      return String.Empty;
    }

    public string DetailList(List<Role> ls, string det, char mode = ' ') {
      // In accusative mode the detail is rendered as a nominative actor list, which also updates
      // they. Other modes list the roles through ToListingOp, with commas and a final "and".
      if (mode == Acc) {
        return ActorsList(ls, det, det, Nom);
      } else {
        return ls.ToListingOp(det, mode, ", ", " and ");
      }
    }

    public string ActorsList(List<Role> clc, char spec = ' ') {
      return ActorsList(clc, longname, shortname, spec);
    }

    /// <summary>
    /// Names a group of roles against the current they group. Duplicates in ls are dropped and
    /// roles not yet in they are added to it. Members of they that are missing from ls are left in
    /// rest.
    /// </summary>
    public string ActorsList(List<Role> ls, string oplong = "long name", string opshrt = "short name", char mode = ' ') {

      List<Role> lst = new List<Role>();
      var rest = new List<Role>(they);
      var lscp = new List<Role>();
      foreach (var l in ls) {
        if (!lscp.Contains(l)) lscp.Add(l);
      }
      var cou = rest.Count;
      foreach (var l in lscp) {
        if (they.Contains(l)) {
          rest.Remove(l);
        } else {
          they.Add(l);
          lst.Add(l);
        }
      }
      string ret = String.Empty;

      // If ls covers all of they, a plural pronoun stands for several roles and the single pronoun
      // for one, and any new roles follow it. Example: they = {A,B,C} and ls = {A,B} give rest =
      // {C} and cou = 3, so nominative gives "except for C, they". In other cases they is replaced
      // by ls and every role is named.
      if (rest.Count == 0 && cou > 1) {
        ret = ActorsPronoun(they, mode);
      } else if (rest.Count == 0 && cou > 0) {
        ret = they[0].Pronoun(mode);
      } else if (rest.Count == 1 && cou > 2 && mode == Nom) {
        ret = "except for " + ActorName(rest[0], oplong, opshrt, mode) + ", " + ActorsPronoun(they, mode);
      } else if (rest.Count > 0) {
        lst = lscp;
        they = new List<Role>(lscp);
      }
      // Names are joined with commas and a final "and". While more than two names remain, each is
      // formed in list mode, which leaves out titles.
      while (lst.Count > 0) {
        if (ret.Length > 0) {
          if (lst.Count == 1) {
            ret += " and ";
          } else {
            ret += ", ";
          }
        }
        ret += ActorName(lst[0], oplong, opshrt, mode, lst.Count > 2);
        lst.RemoveAt(0);
      }
      return ret;
    }

    public string ProcessWord(string txt) {
      word = txt;
      if (they.Count > 1 || they.Count == 1 && they[0].unique_name == you) {
        switch (txt) {
          case "was": txt = "were"; break;
          case "is where": txt = "are where"; break;
          case "is": txt = "are"; break;
          case "has": txt = "have"; break;
          case "s": return null;
        }
      } else if (they.Count == 1 && they[0].unique_name == I) {
        switch (txt) {
          case "is where": txt = "am where"; break;
          case "is": txt = "am"; break;
          case "has": txt = "have"; break;
          case "s": return null;
        }
      } else if (txt == "s") return "s";
      return txt;
    }

    /// <summary>
    /// Strips bracketed tags. Each tag that does not start with / becomes @, tags that start with /
    /// vanish, and a bracket with no closing bracket takes the rest of the input as its tag.
    /// Example: "a[b]c[/b]" gives "a@c".
    /// </summary>
    public static string Parse(string input) {
      string txt = String.Empty;
      while (input.Length > 0) {
        int idx = input.IndexOf('[');
        if (idx < 0) {
          txt += input;
          input = String.Empty;
        } else {
          txt += input.Substring(0, idx);
          input = input.Substring(idx + 1);
          int end = input.IndexOf(']');
          if (end < 0) end = input.Length;
          var tag = input.Substring(0, end);
          input = end < input.Length ? input.Substring(end + 1) : String.Empty;
          if (tag.Length == 0 || tag[0] != '/') txt += '@';
        }
      }
      return txt;
    }

    public void AddKnown(string un) {
      if (!known.Contains(un)) {
        known.Add(un);
      }
    }

    public void AddKnown(Role el) {
      AddKnown(el.unique_name);
    }

    /// <summary>
    /// Ids that do not resolve to a Role are ignored.
    /// </summary>
    public void AddKnownId(string id) {
      var el = Element.ElementFromId(id) as Role;
      if (el != null) AddKnown(el);
    }
  }

}
