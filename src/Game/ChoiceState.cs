/*
 * Builds the main investigation menu and runs the commands in it. Begin lists suspects, then other
 * known actors, the special action keys, a police-station or next-day entry, a back link, and
 * evidence that still has unidentified traces. One slot budget limits how many of the extra actors
 * and evidence entries appear. SpecialCommand turns an action key into a labelled command with a
 * cost, time or icon, and a null label hides that command. Exec handles string, Room and Evidence
 * data. Shared state lives in the Adventure statics, such as Here, Who and the notepad, bonus and
 * evidence states.
 */
using System;
using System.Collections.Generic;
using Engine;
using UnityEngine;

namespace Game {
  class ChoiceState : GameState {
    int sslots = 4;

    public ChoiceState() {
    }
    
    /// <summary>
    /// The label starts as the capitalised key. Each case may change the style, the cash or buy
    /// cost, the time or the icon, and setting l to null hides the command.
    /// </summary>
    public Command SpecialCommand(string s) {
      string l = s.CapitalizeAll();
      Command cmd = CreateCommand(l, s);
      cmd.Style(Main.SMenu);
      switch(s) {
      case "drink":
        cmd.cash = 5;
        l = "Buy Scotch";
        cmd.Style(Main.SIcon);
        break;
      case "jukebox":
        cmd.cash = 1;
        l = "Juke Box";
        cmd.Style(Main.SIcon);
        break;
      case "police records":
      case "break in":
      case "official":
        cmd.buy = 1;
        cmd.Icon("Time");
        break;
      case "murder site":
        cmd.buy = 1;
        cmd.Icon("Skull");
        // Once the murder scene is known, the entry is hidden, because the scene has already been
        // visited.
        if (EvidenceFactory.MurderScene.Known) l = null;
        break;
      case "samples":
        // A quick search needs the owner away and a searched count of 0. A thorough search still
        // works at count 1, so a place allows at most two search passes.
        if (Adventure.Here.ownerhome || Adventure.Here.searched > 0) {
          l = null;
        } else {
          l = "Quick Search";
          cmd.Time(15);
        }
        break;
      case "search":
        if (Adventure.Here.ownerhome || Adventure.Here.searched > 1) {
          l = null;
        } else {
          l = "Thorough Search";
          cmd.Time(45);
        }
        break;
      case "streetwise":
      case "rumor":
        cmd.cash = 5;
        cmd.buy = 1;
        l = "Buy Information";
        break;
      case "rest":
        if (Player.health < 4) {
          l = "First Aid Kit";
          // The time scales with missing health: at health 1 the command costs (4-1)*15 = 45.
          cmd.time = (4 - Player.health) * 15;
        } else l = null;
        break;
      }
      // Any command with a buy cost is hidden in a room whose buy is 0.
      cmd.text = cmd.buy > 0 && Adventure.Here.buy == 0 ? null : l;
      return cmd;
    }
    
    Command CreateGoto(string loc) {
      Room r = Adventure.Rooms[loc];
      return CreateCommand(loc, r);
    }

    /// <summary>
    /// Each suspect adds two commands: a portrait that opens the notepad, and an interview entry.
    /// An interview goes to the bonus state once the suspect is dead or has already given a
    /// statement.
    /// </summary>
    public override List<Command> Begin() {
      var list = base.Begin();
      
      var ss = new List<Actor>();
      var susp = Adventure.Suspects();
      foreach (var x in susp) {
        string s = x.Desc(false);
        list.Add(CreateCommand(x.name, x).Action(c => {
          Adventure.notepadstate.Focus = c.data as Actor;
          Adventure.notepadstate.Select();
        }));
        list.Add(CreateCommand(s, x).Style(Main.SAction, true).Action(c => {
          Actor current = c.data as Actor;
          if (!current.dead && !current.statgiven) {
            var msg = Adventure.Interview(current);
            if (msg == null) msg = "Sorry, I got nothing for you...";
            Main.PrintLine('"' + msg + '"');
            Main.GlobalReset();
          } else {
            Adventure.bonusstate.who = current;
            Adventure.bonusstate.Select();
          }
        }).Icon(!x.dead && !x.statgiven ? "Chat" : "Goto"));
        ss.Add(x);
        // The count includes the entries from base.Begin, so this cap limits how many suspects are
        // shown.
        if (list.Count >= 6) break;
      }
      
      var speci = "jukebox".MakeFlags();
      // This is the slot budget for extra actors and evidence. Example: with 2 suspects and one
      // special flag, the budget is 4*(3-2)+3-1 = 6.
      int srch = 4 * (3 - ss.Count) + 3 - speci.Count;
      if (Adventure.Bonus <= 0)
        srch -= 2;
      if (srch > 0) {
        foreach (var i in Adventure.Actors) {
          // Only known actors that are not already listed as suspects fill the remaining slots,
          // one slot each.
          if (i.Known && !ss.Contains(i)) {
            list.Add(CreateCommand(i.name, i).Action(c => {
              Adventure.bonusstate.who = (Actor)c.data;
              Adventure.bonusstate.Select();
            }));
            srch--;
            if (srch == 0) break;
          }
        }
      }
      
      foreach (var x in speci)
        list.Add(SpecialCommand(x));
      
      if (Adventure.Bonus <= 0) {
        // The police-station entry sets searched to 1, so on later visits this position offers
        // Next day instead.
        if (Adventure.police.searched == 0) {
          list.Add(CreateCommand("Police Station", Adventure.police).Action(c => {
            Adventure.Here = Adventure.police;
            Adventure.police.searched = 1;
            var msg = World.Investigate(null, "official,police records");
            if (msg != null)
              Main.PrintLine(msg);
            Main.GlobalReset();
          }));
        } else {
          list.Add(CreateCommand("Next day...").Style(Main.SMenu).Icon("Sleep").Action(c => {
            Adventure.Goto(Adventure.MyOffice, true, false);
            Adventure.NextDay();
          }));
        }
      }
      
      list.Add(CreateCommand("<<", "<<").Action(c => {
        Adventure.notepadstate.Focus = null;
        Adventure.notepadstate.Select();
      }));
      
      // Any budget left over goes to known, visible evidence with at least one unidentified trace.
      if (srch > 0) {
        foreach (var e in Evidence.AllEvidence) {
          if (srch <= 0) break;
          if (e.Known && !e.invisible) { 
            bool unident = false;
            foreach (var t in e.traces) {
              if (!t.identified) {
                unident = true;
                break;
              }
            }
            if (unident) {
              list.Add(CreateCommand(e.name.CapitalizeAll(), e).Action(c => {
                Adventure.evidencestate.Focus = (Evidence)c.data;
                Adventure.evidencestate.Select();
              }));
              srch--;
            }
          }
        }
      }
      return list;
    }
    
    public override void Exec(object data) {
      // Actor commands do nothing here; they carry their own Action lambdas.
      var a = data as Actor;
      if (a != null)
        return;
      
      var str = data as string;
      if (str != null) {
        if (str == "<<") {
          Adventure.Focus = null;
          Main.main.Reset();
          return;
        }
        
        // A drink costs 5 time units, restores one health point up to the cap of 4, and turns on
        // the drunk effect.
        if (str == "drink") {
          Time(5);
          if (Player.health < 4)
            Player.health++;
          Main.main.drunk.enabled = true;
          return;
        }
        
        if (str == "jukebox") {
          Main.main.MusicPlayer.midiFilePath = "Midis/" + Rand.Rnd(0, 20) + ".mid";
          Main.main.MusicPlayer.PlayMusic();
          return;
        }
        
        if (str == "murder site") {
          EvidenceFactory.MurderScene.Known = true;
          Adventure.evidencestate.Focus = EvidenceFactory.MurderScene;
          Adventure.evidencestate.Select();
          return;
        }
        
        if (str == "follow") {
          Actor who = Adventure.Who;
          // travelnext is clamped to 5..15 and a random 10..30 is added, and that total is spent
          // as time. Example: travelnext 3 becomes 5, plus a roll of 12 gives 17.
          who.travelnext = Math.Min(15, Math.Max(5, who.travelnext));
          who.travelnext += Rand.Rnd(10, 30);
          Time(who.travelnext);
          // A suspect inside their own home is moved outside before the follow result is worked
          // out.
          if (who.at.owner == who)
            who.at = who.at.outside;
          str = World.Investigate(who, "follow");
          if (str == null) {
            str = World.Investigate(who, "sample");
          }
          str = "Following the suspect... " + str;
          if (str != null)
            Main.PrintLine(str);
          Adventure.Goto(who.at, false, true);
          return;
        }
        
        if (str == "wait") {
          Room dest = Adventure.Here;
          // This climbs the chain of outside rooms until it reaches a street or a room with no
          // outside.
          while (!dest.street && dest.outside != null)
            dest = dest.outside;
          Actor who = Adventure.Who;
          who.travelforce = null;
          // The suspect's previous location is kept in travelforce, and the suspect is placed at
          // the street where the player waits, leaving again after 3.
          who.travelnext = Math.Min(30, Math.Max(5, who.travelnext));
          Time(who.travelnext);
          who.travelforce = who.at;
          who.at = dest;
          who.travelnext = 3;
          Adventure.Goto(dest, false, false);
          Main.PrintLine("Went outside to wait for the suspect to leave...");
          return;
        }
        
        // Rest drops through to the generic string handling below, which clears Who, clears the
        // screen and prints the message.
        if (str == "rest") {
          Main.main.drunk.enabled = false;
          Player.health = 4;
          str = "Patched myself up and took a brief nap...";
        }
        
        Adventure.Who = null;
        Main.Cls();
        Main.PrintLine(str);
        Main.GlobalReset();
        return;
      }
      
      var r = data as Room;
      if (r != null) {
        // An owned room is entered through the break-in state. The player stands outside and 15
        // time units are spent first. An unowned room costs 1.
        if (r.owner != null) {
          Adventure.breakinstate.dest = r;
          Adventure.Here = r.outside;
          Time(15);
          Adventure.breakinstate.Select();
          return;
        }
      
        Time(1);
        Adventure.Goto(r, true, false);
        return;
      }
      
      var e = data as Evidence;
      if (e != null) {
        Adventure.evidencestate.Focus = e;
        Adventure.evidencestate.Select();
        return;
      }
      
      base.Exec(data);
    }
  }
}
