/*
 * Wraps a story theatre and passes almost every property to whichever of two writers is active;
 * SetStoryWriter and SetReWriter switch between them. Reveal sends each candidate fact through
 * Verify. Verify filters on the key flag and a caller predicate, builds at most one first-person
 * report per Reveal from a matching tag, and records leverage, opportunity and topic links as side
 * effects. World sets tags and the active writer before each reveal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drama;
using Adventure;
using Engine;

namespace Game {

  class Investigation : ITheatre {
    protected Theatre theatre;
    protected ITheatre rewriter;
    protected ITheatre storywriter;
    public ITheatre writer;
    public List<string> tags;
    public bool key;
    public string report;

    public Investigation(Theatre t, ITheatre sw, ITheatre rw) {
      theatre = t;
      storywriter = sw;
      rewriter = rw;
      // The rewriter is active at the start; the storywriter is used only after SetStoryWriter.
      writer = rw;
    }

    public int Depth {
      set { writer.Depth = value; }
      get { return writer.Depth; }
    }
    public int MaxDepth { get { return writer.MaxDepth; } }
    public IRole Plot { get { return writer.Plot; } }
    public string Bits {
      get { return writer.Bits; }
      set { writer.Bits = value; }
    }
    public string Report {
      get { return writer.Report; }
      set { writer.Report = value; }
    }
    public int MaxBits {
      set { writer.MaxBits = value; }
      get { return writer.MaxBits; }
    }
    public Predicate<IRole> Exclude {
      set { writer.Exclude = value; }
      get { return writer.Exclude; }
    }
    public IEnumerable<Paragraph> Story { get { return theatre.Story; } }

    public IEnumerable<IFact> Reveal(int cnt, bool rnd = false,
				     Predicate<object> about = null, Predicate<IFact> ver = null) {
      // Cleared on each call so that Verify builds a fresh report from the first fact with a
      // matching tag.
      report = null;
      return writer.Reveal(cnt, rnd, about, f => Verify(f as Sentence, ver));
    }
    
    public void SetStoryWriter() {
      writer = storywriter;
    }
        
    public void SetReWriter() {
      writer = rewriter;
    }
    
    private bool Verify(Sentence f, Predicate<IFact> ver = null) {
      var fl = f.all_flags;
      // While key is set, facts flagged "key" are rejected until some fact has produced a report.
      if (key && fl.Contains("key") && report == null) return false;
      if (ver != null && !ver(f)) return false;
      if (tags != null) {
        var lst = new List<string>(tags);
        // Tags are tried in random order, and the first one the fact carries picks the report
        // wording. The loop stops there even when a report already exists.
        while (lst.Count > 0) {
          var s = Rand.Rnd<string>(lst);
          lst.Remove(s);
          if (fl.Contains(s)) {
            if (report == null) {
              var g = new Grammar();
              g.no_titles = true;
              report = f.Render(g, true);
              report = GenerateReport(s, report);
            }
            lst.Clear();
            break;
          }
        }
      }
      // These steps run for every accepted fact, so actors and topics are updated even when no
      // report is written.
      ProcessStatement(f, "leverage");
      ProcessStatement(f, "opportunity");
      foreach (var t in Topic.Topics) {
        foreach (var r in f.Collect(t.Key)) t.Value.AddRelation(r.ToUniqueName());
      }
      return true;
    }

    /// <summary>
    /// Each role that carries the flag gets the sentence rendered from its own point of view, with
    /// you set to that role and short names. The matching roster actor gains priority and receives
    /// it either as leverage, which also activates the actor, or as a statement.
    /// </summary>
    private void ProcessStatement(Sentence f, string flag) {
      var actors = f.Collect(flag);
      foreach (var role in actors) {
        var rg = new Grammar();
        rg.Push();
        rg.you = role.unique_name;
        rg.no_titles = true;
        rg.longname = "short name";
        var rs = f.Render(rg, true);
        rg.Pop();
        var actor = World.Roster.FindNode(role.unique_name) as Actor;
        if (actor != null) {
          actor.priority++;
          var ld = new Leverage(theatre, flag, rs, f, f.CollectFlags(role, flag));
          if (flag == "leverage") {
            actor.AddLeverage(ld);
            actor.Activate(f);
          } else {
            actor.AddStatement(ld);
          }
        }
      }
    }

    private string GenerateReport(string perk, string rep) {
      switch (perk) {
      case "false": return rep + ", this is probably a false lead though";
      case "deduce": return "I deduced that " + rep;
      case "hunch": return "I have a hunch that " + rep;
      case "rumor": return "I heard some rumors that " + rep;
      case "socialite": return "I heard some rumors in high circles that " + rep;
      case "bribe": return "had to bribe someone but I found out " + rep;
      case "break in": return "had to use my picklocks again but I learned that " + rep;
      case "money trail": return "found some money trail indicating " + rep;
      case "scientist": return "As a scientist, I came to observe that " + rep;
      case "occultist": return "As an occultist, I can't fail to notice that " + rep;
      
      case "spiritualist": return "the spirit plane whispers that " + rep;
      case "police records": return "my contacts in the force told me that " + rep;
      case "streetwise": return "the word on the street is that " + rep;
      default: return "I found out that " + rep;
      }
    }
  }
}
