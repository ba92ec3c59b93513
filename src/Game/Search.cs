/*
 * Covers entering and searching a suspect's room, travel by taxi, a random thug encounter, and
 * matching a trace against candidate samples. BreakInState offers ways into dest, charging cash,
 * lockpicks or time, or making a random check, and then passes dest to SearchState. Both screens
 * read and write the room's searched counter, which drives the escalating warning text and whether
 * leaving is offered. Taxi rides can lead into EncounterState. SampleState records each match
 * attempt in Adventure's tally counters and then returns to the evidence screen. The dest or trace
 * field must be set before each screen is selected.
 */
using System.Collections.Generic;
using Drama;
using Engine;

namespace Game
{
    class BreakInState : GameState
    {
        /// <summary>
        /// Room to enter. Its outside room holds the entry costs and odds.
        /// </summary>
        public Room dest;

        public BreakInState()
        {
        }

        public override List<Command> Begin()
        {
            Hints.Display("breakin");
            var cmds = base.Begin();
            
            Actor ap = dest.owner;
            if (ap == Adventure.client)
                Hints.Display("client");
            // The two owner commands have empty actions and act only as a header.
            cmds.Add(CreateCommand(ap.name, ap).Action(c => { }));
            cmds.Add(CreateCommand(ap.Desc(false), ap).Style(Main.SAction, true).Icon("Goto").Action(c => {}));

            Room from = dest.outside;
            cmds.Add(CreateCommand("Bribe " + from.landlord, "bribe").Cost("$" + from.bribe).Icon("Cash"));
            // The cost shows how many lockpicks remain, out of three.
            cmds.Add(CreateCommand("Use a lockpick", "lockpick").Cost(Adventure.PickLocks + "/3").Icon("Locked"));
            if (from.picklockt > 0)
                cmds.Add(CreateCommand("Find another way in", "breakin").Icon("Time").Cost(from.picklock + "-" + from.picklockt));
            // At most one risky route is offered, checked in the order window, roof, fire escape,
            // so a room with a window never offers its roof.
            if (from.window > 0)
                cmds.Add(CreateCommand("Risk the window", "window").Icon("Goto").Prob(from.window));
            else if (from.roof > 0)
                cmds.Add(CreateCommand("Risk the roof", "roof").Icon("Goto").Prob(from.roof));
            else if (from.fireescape > 0)
                cmds.Add(CreateCommand("Risk the fire Escape", "fire").Icon("Goto").Prob(from.fireescape));
            // Backing out returns to the bonus state without entering the room.
            cmds.Add(CreateCommand("<<", null).Action(c => { Adventure.bonusstate.Select(); }));
            return cmds;
        }

        /// <summary>
        /// Returns true when the attempt failed and control has already moved on, so Exec must
        /// stop. A roll from Rand.Rnd(0, 100) above prob fails: with prob 70, a roll of 85 fails
        /// and a roll of 40 gets in.
        /// </summary>
        bool SneakIn(int prob)
        {
            if (Engine.Rand.Rnd(0, 100) > prob)
            {
                Main.PrintLine("I tried to sneak in but I almost got caught, better stay away from here for a while...");
                // After a failed attempt, searched is set to 1 on the room and, except on easy
                // difficulty, on the outside room as well.
                dest.searched = 1;
                if (!Adventure.DifEasy)
                    dest.outside.searched = 1;
                Adventure.bonusstate.Select();
                return true;
            }
            return false;
        }

        public override void Exec(object data)
        {
            string cmd = data as string;
            Room from = dest.outside;
            // && binds tighter than ||, so "shoot" always unlocks, while "lockpick" unlocks only
            // when a pick is left.
            if (cmd == "shoot" || cmd == "lockpick" && Adventure.PickLocks > 0)
                dest.locked = false;
            if (cmd == "lockpick")
            {
                if (Adventure.PickLocks > 0)
                    Adventure.PickLocks--;
                else
                {
                    Main.PrintLine("Haven't got any more picklocks left...");
                    Select();
                    return;
                }
            }
            else if (cmd == "window")
            {
                if (SneakIn(from.window))
                    return;
            }
            else if (cmd == "fire")
            {
                if (SneakIn(from.fireescape))
                    return;
            }
            else if (cmd == "roof")
            {
                if (SneakIn(from.roof))
                    return;
            }
            else if (cmd == "breakin")
            {
                // Costs bonus time drawn from the same picklock to picklockt range shown on the
                // command.
                Adventure.Bonus -= Engine.Rand.Rnd(from.picklock, from.picklockt);
            }
            else if (cmd == "bribe")
            {
                if (Player.cash < from.bribe)
                {
                    Main.PrintLine("I haven't got that much cash...");
                    Select();
                    return;
                }
                // Off easy difficulty, a bribe sets searched far below zero. The search screen
                // then shows its bribe hint and keeps its calmest warning text.
                if (!Adventure.DifEasy)
                    dest.searched = -1000;
                Player.cash -= from.bribe;
            }
            // Every command that gets this far enters the room. The first visit to the client's
            // room adds EthFactor to EthTries.
            Adventure.Goto(dest);
            if (dest.owner == Adventure.client && !dest.seen)
                Adventure.EthTries += Adventure.EthFactor;
            dest.seen = true;
            Adventure.searchstate.dest = dest;
            Adventure.searchstate.Select();
        }
    }

    class SearchState : GameState
    {
        public Room dest;

        public SearchState()
        {
        }

        /// <summary>
        /// Prints a caught message and raises suspicion. Outside time mode, it may instead spend
        /// one bonus point. On the first offence it may flag the police (searched 0 to 1) when the
        /// room has no caught line or Chance(2) holds, and that case skips the outside room's
        /// increment.
        /// </summary>
        public void Punish()
        {
            string line = dest.outside.caught;
            bool inc = true;
            if (!Adventure.DifTime)
            {
                if (Adventure.Bonus > 0 && Engine.Rand.Chance(2))
                {
                    line = "Damn! I almost got caught, had to lay low for a while. I lost some more precious time.";
                    Adventure.Bonus--;
                }
                else if (Adventure.police.searched == 0)
                    if (line == null || Engine.Rand.Chance(2))
                    {
                        line = "A police officer noticed me sniffling, so I better not show my face at the station today...";
                        Adventure.police.searched++;
                        inc = false;
                    }
            }
            if (line == null)
                line = "I think somebody saw me leaving, I better not show my face around here for a while...";
            if (inc)
                dest.outside.searched++;
            Main.PrintLine(line);
        }

        public override List<Command> Begin()
        {
            // A negative searched value marks an entry made by bribe.
            if (dest.searched < 0)
                Hints.Display("searchbribe");
            else
                Hints.Display("search");
            var cmds = base.Begin();

            Actor ap = dest.owner;
            cmds.Add(CreateCommand(ap.name, ap).Action(c => { }));
            cmds.Add(CreateCommand(ap.Desc(false), ap).Style(Main.SAction, true).Icon("Goto").Action(c => { }));

            string desc = "The air is clear...";
            if (dest.searched >= 3)
            {
                switch (dest.searched - 3)
                {
                    case 0:
                        desc = "I should hurry up...";
                        break;
                    case 1:
                        desc = "Getting warm...";
                        break;
                    case 2:
                        desc = "Overstaying my welcome...";
                        break;
                    default:
                        desc = "Better get out REAL soon...";
                        break;
                }
            }
            // Seek and leave end the visit the same way: one bonus point is spent, searched resets
            // to 1 and the player is put outside. A smplonly room is marked nothing, so Seek is
            // not offered on a later visit.
            if (!dest.nothing)
                cmds.Add(CreateCommand(desc, null).Cost("Seek").Icon("Sample").Action(c => 
                {
                    if (dest.smplonly)
                        dest.nothing = true;
                    Adventure.Bonus--;
                    dest.searched = 1;
                    Adventure.Goto(dest.outside);
                    // Returns to the bonus state while bonus remains or the police have not been
                    // flagged, and otherwise resets to the main screen.
                    if (Adventure.Bonus > 0 || Adventure.police.searched == 0)
                        Adventure.bonusstate.Select();
                    else
                        Main.GlobalReset();
                }));
            // Leaving is offered only for an empty room or once searched exceeds 2.
            if (dest.nothing || dest.searched > (Adventure.DifEasy ? 2 : 2))
                cmds.Add(CreateCommand("<<", null).Action(c => 
                {
                    if (dest.smplonly)
                        dest.nothing = true;
                    Adventure.Bonus--;
                    dest.searched = 1;
                    Adventure.Goto(dest.outside);
                    if (Adventure.Bonus > 0 || Adventure.police.searched == 0)
                        Adventure.bonusstate.Select();
                    else
                        Main.GlobalReset();
                }));
            // Evidence in the room and the owner's samples are shown as display-only commands.
            foreach (Evidence e in Evidence.AllEvidence)
                if (e.Known && e.location == dest)
                    cmds.Add(CreateCommand(e.name.CapitalizeAll(), e).Action(c => {}));
            foreach (string tag in ap.samples)
                if (tag != "address" && tag != "face")
                    cmds.Add(CreateCommand(string.Empty, new Evidence.Trace(ap, "trace", tag, true, true)).Action(c => 
                    {
                        Main.PrintLine(ap.name + "'s " + (c.data as Evidence.Trace).tag + " sample. Match it to the traces found on evidence.");
                    }));
            return cmds;
        }
    }

    class EncounterState : GameState
    {
        public EncounterState()
        {
        }

        static Dictionary<string, int> events;

        public override List<Command> Begin()
        {
            exit = false;
            Main.Cls();
            Main.PrintLine("You encounter a bunch of thugs.");
            var cmds = base.Begin();
            cmds.Add(CreateCommand("Draw your gun", "gun"));
            cmds.Add(CreateCommand("Fistfight", "fistfight").Prob(70));
            cmds.Add(CreateCommand("Buy your way out", "bribe").Cash(10));
            cmds.Add(CreateCommand("Flee...", "flee").Time(30));
            return cmds;
        }

        public override void Exec(object data)
        {
            // When Rand.Chance(1) holds, the player takes one damage whatever was chosen.
            // Otherwise the choice only selects the message. Either way, the screen resets
            // afterwards.
            if (Engine.Rand.Chance(1))
            {
                Main.PrintLine("The thugs beat you up a little...");
                Adventure.Damage(1);
            }
            else
                switch (data as string)
                {
                    case "gun":
                        Main.PrintLine("You draw your gun and the thugs flee.");
                        break;
                    case "fistfight":
                        Main.PrintLine("You shake your fist and the thugs flee.");
                        break;
                    case "bribe":
                        Main.PrintLine("You pay the thugs off and they leave.");
                        break;
                    case "flee":
                        Main.PrintLine("You run off before the thugs catch you.");
                        break;
                }
            Main.GlobalReset();
        }
    }

    class TaxiState : GameState
    {
        public TaxiState()
        {
        }

        public override List<Command> Begin()
        {
            var cmds = base.Begin();
            // Offers every known street room except the current one.
            foreach (Room r in Adventure.Rooms.Values)
                if (r.street && r.known && r != Adventure.Here)
                    cmds.Add(CreateCommand(r.name, r));
            return cmds;
        }

        public override void Exec(object data)
        {
            Room r = data as Room;
            if (r != null)
            {
                // A ride costs Rand.Rnd(10, 15) time and leads into an encounter when
                // Rand.Chance(4) holds.
                Time(Engine.Rand.Rnd(10,15));
                Adventure.Goto(r);
                if (Engine.Rand.Chance(4)) Adventure.encounterstate.Select();
                else Main.GlobalReset();
            }
        }
    }

    class SampleState : GameState
    {
        /// <summary>
        /// Trace being matched. EvidenceState sets it before switching here, and Begin lists only
        /// the known nodes with its tag that are still untried.
        /// </summary>
        public Evidence.Trace trace;

        public SampleState()
        {
        }

        public override List<Command> Begin()
        {
            var cmds = base.Begin();

            Evidence e = trace.parent;
            cmds.Add(CreateCommand(e.name.CapitalizeAll(), e));
            cmds.Add(CreateCommand(trace.ToString(), trace));
            cmds.Add(CreateCommand("<<", "<<"));
            exit = false;

            foreach (var n in World.Roster.Nodes)
            {
                global::Adventure.Node n1 = n as global::Adventure.Node;
                if (n1 != null && n1.Known && n1.samples.Contains(trace.tag) && !Evidence.TriedSample(trace, n1))
                    cmds.Add(CreateCommand(n1.ToUniqueName(), n1));
            }

            return cmds;
        }

        public override void Exec(object data)
        {
            if ((data as string) == "<<")
            {
                Adventure.evidencestate.Select();
                return;
            }
            Drama.INode n = data as Drama.INode;
            Actor a = n as Actor;
            // Only actors can be tested. Other node types are ignored and the screen stays as it
            // is.
            if (a == null)
                return;
            bool match = Adventure.VerifySample(trace, n);
            // Fingerprint, footprint, cigarette butt and button traces count toward the Obs
            // tallies, and every other tag counts toward the Ded tallies.
            if ("fingerprint,footprint,cigarette butts,button".MakeFlags(',').Contains(trace.tag))
            {
                Adventure.ObsTries++;
                if (match)
                    Adventure.ObsMatch++;
            }
            else
            {
                Adventure.DedTries++;
                if (match)
                    Adventure.DedMatch++;
            }
            // Testing a trace left by the client also adds to EthTries.
            if (trace.from == Adventure.client)
                Adventure.EthTries++;
            // Under DifArrest, a match on the murder weapon's first trace ends the game. Any other
            // outcome prints the result and returns to the evidence screen.
            if (match && Adventure.DifArrest && trace == EvidenceFactory.MurderWeapon.traces[0])
                Main.EndGame("<b>Match! I solved the case!!!</b>");
            else
                Main.PrintLine(match ? "Match!" : "Not a match...");
            Adventure.evidencestate.Select();
        }
    }
}
