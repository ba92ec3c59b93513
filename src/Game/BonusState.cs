using System;
using System.Collections.Generic;
using Engine;
using UnityEngine;

namespace Game {
  /// <summary>
  /// Action screen for one actor. Every action except Cleared and a blocked Arrest spends one
  /// Adventure.Bonus, then either reopens this screen or, at zero, returns to the main menu.
  /// </summary>
  class BonusState : GameState {
    public Actor who;
    
    public BonusState() {
    }
    
    /// <summary>
    /// Tries the lead set for the current check count, then up to three new samples, then reveals a
    /// related unknown actor, then prints a stock miss. Only the first that yields text is used.
    /// </summary>
    void Investigate(Actor a) {
      if (a == Adventure.client) {
        Adventure.EthCount += Adventure.EthFactor;
        Adventure.EthTries += Adventure.EthFactor;
      }
      string msg = null;
      
      Actor also = null;
      // This runs before invchecks is incremented, so on the first investigation an unrelated
      // actor can only be picked on easy difficulty.
      foreach (var i in Adventure.Actors) {
        if (!i.Known) {
          if (Adventure.DifEasy || a.invchecks > 0 || (a.Related(i) || i.Related(a))) {
            also = i;
            break;
          }
        }
      }
      // Lead sets go 0, 1, 2 by check count, and every later check reuses the default set.
      switch (a.invchecks) {
      case 0:
        msg = World.Investigate(a, "money trail,rumor,official");
        break;
      case 2:
        msg = World.Investigate(a, "bribe,break in,police records");
        break;
      case 1:
        msg = World.Investigate(a, "streetwise,official,rumor");
        break;
      default:
        msg = World.Investigate(a, "bribe,streetwise,police records");
        break;
      }
      a.invchecks++;
      a.binvestigate = true;
      if (msg == null)
        msg = Sample(3);
      if (msg == null && also != null) {
        msg = also.name + " is also involved with this affair. ";
        also.Known = true;
      }
      if (msg == null) {
        msg = "Didn't find anything...";
      }
      Adventure.Bonus--;
      Main.PrintLine(msg);
      if (Adventure.Bonus > 0)
        Select();
      else
        Main.GlobalReset();
    }
    
    // the person gives up to n samples not given yet: what was collected, or null when nothing was new
    string Sample(int n) {
      var left = new List<string>();
      // Pool of nine sample kinds. Kinds already held are skipped, so once all nine are collected
      // this returns null.
      foreach (var s in "fingerprint,footprint,cigarette butts,button,face,signature,handwriting,typewriter,address".MakeFlags(','))
        if (!who.samples.Contains(s))
          left.Add(s);
      var got = Rand.RndCount(left, n);
      if (got.Count == 0)
        return null;
      who.samples.UnionWith(got);
      return "Collected " + who.name + "'s samples: " + got.ToListing(", ", " and ") + ".";
    }

    /// <summary>
    /// A wrong arrest while the murder weapon is known and no arrest was made yet only prints.
    /// Every other arrest ends the game with a bold headline.
    /// </summary>
    void Arrest(Actor a, bool major) {
      string msg = null;
      // Must be read before Adventure.Arrest is set below, or a first wrong arrest would count as
      // a second.
      bool pick = EvidenceFactory.MurderWeapon.Known && !Adventure.Arrest;
      bool pub = true;
      if (a == EvidenceFactory.Murderer) {
        if (Adventure.Arrest || !major)
          msg = "Murderer Caught!";
        else
          msg = "Spectacular Sleuthing!";
      } else {
        if (pick) {
          pub = false;
          msg = "Nope, not our killer, but maybe there's still enough time...";
        }
        else
          msg = "Murderer Gets Away!";
      }
      // After this, any later wrong arrest ends the game.
      Adventure.Arrest = true;
      Adventure.Bonus--;
      if (pub)
        Main.EndGame("<b>" + msg + "</b>");
      else
        Main.PrintLine(msg);
      if (Adventure.Bonus > 0)
        Select();
      else
        Main.GlobalReset();
    }

    public override List<Command> Begin() {
      Hints.Display("bonus");
      exit = false;
      List<Command> list = base.Begin();

      var current = who;
      
      if (!current.dead) {
        Hints.Display("suspect");
      }
      
      if (current.lastfact == null)
        Hints.Display("witness");
      
      list.Add(CreateCommand(current.name, current, null).Action(c => {
        Adventure.notepadstate.Focus = c.data as Actor;
        Adventure.notepadstate.Select();
      }));
      list.Add(CreateCommand(current.Desc(false), current).Style(Main.SAction, true).Icon("Goto").Action(c => {
        Main.GlobalReset();
      }));
      var cnt = 0;
      if (Adventure.Bonus > 0) {
        if (current.lastfact != null || Adventure.DifPlaces) {
          foreach (var r in current.places) {
            if (r.known && !r.nothing) {
              cnt++;
              list.Add(CreateCommand(r.name, r.outside).Room(r).Action(c => {
                  if (c.room.outside.searched > 0) {
                    Main.PrintLine("I better not show my face there today, wait for the heat to cool down...");
                    Select();
                  } else if (c.room.searched > 0) {
                    Main.PrintLine("I shouldn't break into the same place twice in a day, too risky...");
                    Select();
                  } else if (Adventure.DifBreakIn) {
                    Adventure.Here = c.room;
                    Adventure.searchstate.dest = c.room;
                    Adventure.searchstate.Select();
                  }
                  else {
                    Adventure.Here = c.room.outside;
                    Adventure.breakinstate.dest = c.room;
                    Adventure.breakinstate.Select();
                  }
                }));
            }
          }
        }
      }
      if ((cnt & 1) == 1) {
        list.Add(CreateCommand("<<").Action(c => {
          current.priority = 0;
          Main.GlobalReset();
        }));
      }
      
      var traces = new List<Evidence>();
      int acnt = 0;
      bool major = false;
      
      // Collects visible known evidence with an identified trace from this actor, plus evidence it
      // owns (SetAdd avoids a second entry). Only trace matches count toward acnt.
      foreach (var e in Evidence.AllEvidence) {
        if (e.Known && !e.invisible) {
          foreach (var t in e.traces) {
            if (t.identified && t.from == current) {
              traces.Add(e);
              if (!e.invisible)
                acnt++;
              break;
            }
          }
          if (e.owner == current)
            traces.SetAdd(e);
        }
      }
      
      // Decided before the weapon bonus. One match plus the known weapon gives acnt 3, enough to
      // arrest, but not a major arrest.
      major = acnt >= 3;
      if (EvidenceFactory.MurderWeapon.Known && !Adventure.Arrest)
        acnt += 2;
      
      if (Adventure.Bonus > 0) {
        if (!current.binvestigate) {
          list.Add(CreateCommand(current.invchecks == 0 ? "Investigate" : "Investigate Again").Style(Main.SButton).Icon("Chat").Action(c => {
            Investigate(who);
          }));
        }
        if (!Adventure.DifSamples && !current.allsamples) {
          list.Add(CreateCommand("Samples").Style(Main.SButton).Icon("Sample").Action(c => {
            var msg = Sample(10);
            Adventure.Bonus--;
            Main.PrintLine(msg);
            if (Adventure.Bonus > 0)
              Select();
            else
              Main.GlobalReset();
          }));
        }
        // Hidden after three follows or once the suspect is cleared.
        if (!Adventure.DifArrest && !current.cleared && !current.dead && current.checks < 3) {
          list.Add(CreateCommand("Follow").Style(Main.SButton).Icon("Goto").Action(c => {
            string msg = "The suspect has a solid alibi for the murder.";
            current.checks++;
            // The killer is never cleared. Others stay uncleared only if the roll reaches the new
            // check count, so each follow makes clearing likelier.
            if (current == Adventure.killer || Rand.Rnd(0, 5) >= current.checks) {
              if (current.checks >= 3)
                msg = "Unfortunatelly, the suspect can't be ruled out.";
              else if (current.checks > 1)
                msg = "The subject behaves suspiciously.";
              else
                msg = "Nothing special to report.";
            } else {
              current.cleared = true;
            }
            Adventure.Bonus--;
            Main.PrintLine(msg);
            if (Adventure.Bonus > 0)
              Select();
            else
              Main.GlobalReset();
          }));
        }
        if (!Adventure.DifArrest) {
          if (current.cleared) {
            list.Add(CreateCommand("Cleared").Cost(string.Empty).Style(Main.SButton).Icon("Police").Action(c => {
              Main.PrintLine(current.name + " has a solid alibi.");
            }));
          } else if (!current.dead && current.lastfact != null) {
            // acnt and major are captured when the screen is built. Below 3 this only prints and
            // spends no bonus.
            list.Add(CreateCommand("Arrest").Cost(acnt.ToString()).Style(Main.SButton).Icon("Police").Action(c => {
              if (acnt >= 3)
                Arrest(who, major);
              else
                Main.PrintLine(acnt + " evidence traces found so far, 3 are required for an arrest. Murder Weapon is +2");
            }));
          }
        }
      }
      if ((cnt & 1) == 0) {
        list.Add(CreateCommand("<<").Action(c => {
          current.priority = 0;
          Main.GlobalReset();
        }));
      }
      
      list.Add(Break());
      foreach (var e in traces) {
        list.Add(CreateCommand(StringExtensions.CapitalizeAll(e.name), e).Action(c => {
          Adventure.evidencestate.Focus = (Evidence)c.data;
          Adventure.evidencestate.Select();
        }));
      }
      
      foreach (var s in current.samples) {
        // Address and face samples are not shown as matchable tokens.
        if (s != "address" && s != "face") {
          list.Add(CreateCommand(string.Empty, new Evidence.Trace(current, "trace", s, true, true, null)).Action(c => {
            Main.PrintLine(current.name + "'s " + ((Evidence.Trace)c.data).tag + " sample. Match it to the traces found on evidence.");
          }));
        }
      }
      return list;
    }
  }
}
