/*
 * Builds the story, the theatre and the investigation writers, creates the topics and plots,
 * generates evidence for each depth, and provides the investigate and arrest operations. Init must
 * run first; it prepares the global rules and factories before InitWorld.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Drama;
using Adventure;
using Engine;

namespace Game {
  static class World {
    public static List<Location> sortloc = new List<Location>();
    public static Rules rules = Global.Rules;
    public static List<Sentence> CaseFile = new List<Sentence>();
    public static DynamicEnvironment Environment = new DynamicEnvironment();
    public static Roster Roster = new Roster();
    public static MainStory Story;
    public static TheatrePlot Case;
    public static Theatre Theatre;
    public static ITheatre Writer;
    public static Investigation Investigation;
    
    public static void InitWorld() {
      Story = MainStory.CreateStory("episode");
      var t = new Theatre(Story);
      var rw = new ReWriter(Story);
      t.story = rw.Story;
      // The theatre uses the Investigation as its writer, so every revealed fact passes through
      // Investigation.Verify.
      Investigation = new Investigation(t, new StoryWriter(Story, null), rw);
      t.writer = Investigation;

      Roster.theatre = t;
      
      foreach (var s in "opportunity,mistake".MakeFlags(',')) new Topic(s, false);
      foreach (var s in "altercation,money,inheritance,affair,revenge,coverup,blackmail".MakeFlags(',')) new Topic(s, true);
      Roster.AddNode(Story);
      Roster.AddEventCast(Story);

      // Generate plots
      t.Depth = 1;
      // Walks the plot depths from 1 up to MaxDepth, registering casefile plots and the cast of
      // every plot.
      while (t.Depth <= t.MaxDepth) {
        var plt = t.Plot as Plot;
        if (plt.TypeBool("casefile")) {
          plt.NewNode();
          Roster.AddNode(plt);
        }
        Roster.AddEventCast(plt);
        t.Depth++;
      }
      t.Depth = t.MaxDepth;

      // Generate all evidence
      while (t.Depth >= 0) {
        EvidenceFactory.Evidence(t.Plot as TheatrePlot);
        t.Depth--;
      }
      t.Depth = 0;

      Theatre = t;
      Writer = rw;
    } 

    public static DateTime time { get { return Player.time; } }

    public static void Init() {
      Global.InitWorld();
      Factories.Init();
      CluesFactory.Init();
      InitWorld();
    }

    // reveals an unknown fact about who (anybody when null) that carries one of the bits: the report of it, or null
    public static string Investigate(Actor who, string bits) {
      // bits serves both as the fact filter and as the report tags, so the report wording comes
      // from one of the bits the fact carries.
      var f = Investigate(true, bits, who == null ? null : who.ToUniqueName(), bits);
      return f == null ? null : Investigation.report;
    }

    public static IFact Investigate(bool rwr, string bits,
                                    string ndx = null, string tags = null,
				    Sentence.Verify ver = null, Predicate<IRole> exc = null) {
      return Investigate(rwr, bits, 0, Investigation.MaxDepth, ndx, tags, ver, exc);
    }
    
    /// <summary>
    /// Tries each depth from d0 to d1 in order and returns the first revealed fact, or null when
    /// none matches. Exclude is cleared on the previous writer before the switch and then set on
    /// the chosen one.
    /// </summary>
    public static IFact Investigate(bool rwr, string bits, int d0, int d1,
                                    string ndx = null, string tags = null,
				    Sentence.Verify ver = null, Predicate<IRole> exc = null) {
      var t = Theatre;
      var iv = Investigation;
      iv.Exclude = null;
      if (rwr) iv.SetReWriter();
      else iv.SetStoryWriter();
      iv.Bits = bits;
      iv.tags = Paragraph.MakeFlags(tags, ',');
      iv.Exclude = exc;
      t.Depth = d0;
      while (t.Depth <= d1) {
        var r = t.RevealFact(ndx, v => ver == null || ver(v as Sentence));
        if (r != null) return r;
        t.Depth++;
      }
      return null;
    }
    
    public static void MakeArrest(Actor suspect) {
      // Makes every non-topic node known, then for each depth reveals intro and exposition, then
      // shady, clue and story facts, then outro facts, with no tags or exclusions.
      foreach (var n in Roster.Nodes) if (!(n is Topic)) n.Known = true;
      var t = Theatre;
      Investigation.SetReWriter();
      Investigation.Exclude = null;
      Investigation.tags = null;
      t.Depth = 0;
      while (t.Depth <= t.MaxDepth) {
        t.Bits = "intro,expo";
        t.RevealSequence(10);
        t.Bits = "shady,clues,story";
        t.RevealSequence(20);
        t.Bits = "outro";
        t.RevealSequence(10);
        t.Depth++;
      }
    }
  }

}
