/*
 * Builds the menus for three investigation screens: a notepad of known suspects, a phone list and
 * an evidence browser. Each Begin builds a Command list from Adventure and World data, and each
 * Exec handles the data object attached to the chosen command. The screens pass control through
 * shared singletons on Adventure. The notepad and evidence screens set each other's Focus field
 * and then call Select or SetState, so Focus must be assigned before the target screen is shown.
 * The "<<" command leaves a screen through Main.GlobalReset, except in a focused evidence view,
 * where it first clears the focus.
 */
using System.Collections.Generic;
using System.Linq;
using Engine;
using UnityEngine;

namespace Game
{
    class NotepadState : GameState
    {
        /// <summary>
        /// Actor whose case notes are shown, or null for the overview list of known actors. Begin
        /// reads it on every rebuild, so callers set it and then call Select.
        /// </summary>
        public Actor Focus;

		public NotepadState()
		{
		}

        /// <summary>
        /// Builds the header for the focused actor: a name command that toggles the focus, and a
        /// description command that either interviews the actor or hands them to the bonus screen.
        /// </summary>
        List<Command> CreateTopic(Actor a, string dsc)
        {
            return new List<Command>()
            {
                CreateCommand(a.name, a).Action(
                    c =>
                    {
                        // Clicking the name that already has the focus clears Focus, so the Select
                        // below shows the overview again.
                        if (Focus == c.data)
                            Focus = null;
                        else
                            Focus = c.data as Actor;
                        Select();
                    }),
                CreateCommand(dsc, a).Style(Main.SAction, true).Action(
                    c =>
                    {
                        Actor aa = c.data as Actor;
                        // A living actor who has not yet given a statement is interviewed, and
                        // anyone else goes to the bonus state. The Chat/Goto icon below uses the
                        // same test, so it always matches this branch.
                        if (!aa.dead && !aa.statgiven)
                        {
                            string line = Adventure.Interview(aa);
                            if (line == null)
                                line = "Sorry...";
                            Main.PrintLine('"' + line + '"');
                            Main.GlobalReset();
                        }
                        else
                        {
                            Adventure.bonusstate.who = aa;
                            Adventure.bonusstate.Select();
                        }
                    }).Icon(!a.dead && !a.statgiven ? "Chat" : "Goto")
            };
        }

        /// <summary>
        /// Like CreateTopic, but for another actor linked to the focus. The rendered text comes
        /// first, and clicking the name moves the notepad focus to that actor instead of toggling
        /// it.
        /// </summary>
        List<Command> CreateRelatedTopic(Actor a, string dsc)
        {
            return new List<Command>()
            {
                CreateCommand(dsc, a).Style(Main.SAction, true).Action(
                    c =>
                    {
                        Actor aa = c.data as Actor;
                        if (!aa.dead && !aa.statgiven)
                        {
                            string line = Adventure.Interview(aa);
                            if (line == null)
                                line = "Sorry...";
                            Main.PrintLine('"' + line + '"');
                            Main.GlobalReset();
                        }
                        else
                        {
                            Adventure.bonusstate.who = aa;
                            Adventure.bonusstate.Select();
                        }
                    }).Icon(!a.dead && !a.statgiven ? "Chat" : "Goto"),
                CreateCommand(a.name, a).Action(
                    c =>
                    {
                        Adventure.notepadstate.Focus = c.data as Actor;
                        Adventure.notepadstate.Select();
                    }),
            };
        }

        public override List<Command> Begin()
        {
            Hints.Display("notepad");
            exit = false;
            locview = false;
            var cmds = base.Begin();

            // Known actors not yet shown under a topic. Whoever remains at the end is listed as a
            // plain name command.
            List<Actor> working = new List<Actor>(Adventure.Actors.Where(ac => ac.Known));

            if (Focus != null)
            {
                Actor focus = Focus;
                var grammar = new Drama.Grammar();
                grammar.no_titles = true;

                // The focus is moved to the end, so every other actor claims the sentences it
                // shares with the focus first. The focus's own topic then gets only the sentences
                // left over.
                List<Actor> actors = new List<Actor>(Adventure.Actors.Where(ak => ak.Known));
                actors.Remove(focus);
                working.Remove(focus);
                actors.Add(focus);

                cmds.AddRange(CreateTopic(focus, focus.Desc(true)));

                // Working copy of the case file. A matched sentence is removed, so it appears
                // under the first actor that matches it and never twice.
                var casefile = new List<Drama.Sentence>(World.CaseFile);

                foreach (Actor a in actors)
                {
                    // Pronouns in the rendered sentences come out as the focus's name.
                    grammar.it = grammar.he = grammar.she = focus.name;
                    Drama.Paragraph par = new Drama.Paragraph();
                    var newcase = new List<Drama.Sentence>(casefile);
                    foreach (Drama.Sentence s in casefile)
                        if (s.Known)
                        {
                            // The second argument to Collect is false for sentences flagged
                            // "claim". A sentence qualifies for actor a when it names both a and
                            // the focus; for the focus itself, naming the focus is enough.
                            var rl = s.Collect(null, !s.all_flags.Contains("claim"));
                            if (a == focus || (a.root as Drama.Role).ContainedName(rl))
                                if ((focus.root as Drama.Role).ContainedName(rl))
                                {
                                    // SingleOut is applied to a new Sentence built from s, while s
                                    // itself is removed from the remaining case file.
                                    Drama.Sentence s2 = new Drama.Sentence(s);
                                    s2.SingleOut((focus.root as Drama.Role), true);
                                    par.AddSentence(s2);
                                    newcase.Remove(s);
                                }
                        }
                    casefile = newcase;
                    // An actor with no matching sentences gets no topic and stays in working, so
                    // they are still listed at the bottom.
                    if (par.sentences.Count > 0)
                    {
                        working.Remove(a);
                        string rendered = par.Render(grammar);
                        cmds.AddRange(focus == a ? CreateTopic(a, rendered) : CreateRelatedTopic(a, rendered));
                    }
                }
            }

            if (Focus != null)
            {
                Actor focus = Focus;
                // Each sample tag except address and face becomes an unlabeled command that holds
                // a new Trace from the focus. Clicking it only prints a hint about matching.
                foreach (string tag in focus.samples)
                    if (tag != "address" && tag != "face")
                        cmds.Add(CreateCommand(string.Empty, new Evidence.Trace(focus, "trace", tag, true, true)).Action(
                            c =>
                            {
                                Main.PrintLine(focus.name + "'s " + (c.data as Evidence.Trace).tag + " sample. Match it to the traces found on evidence.");
                            }));
                cmds.Add(CreateCommand("<<", "<<"));
            }

            if (Focus == null)
            {
                foreach (Actor a in working)
                    cmds.Add(CreateCommand(a.name.CapitalizeAll(), a));
                cmds.Add(Break());
                cmds.Add(CreateCommand("<<", "<<"));
            }

            // Without a focus, every known visible item is listed. With a focus, only items owned
            // by the focus or carrying an identified trace from it are listed, and the break keeps
            // a second trace from adding the same item twice.
            foreach (Evidence e in Evidence.AllEvidence)
                if (e.Known && !e.invisible)
                {
                    if (Focus == null || e.owner == Focus)
                        cmds.Add(CreateCommand(e.name.CapitalizeAll(), e));
                    else
                        foreach (var t in e.traces)
                            if (t.identified && t.from == Focus)
                            {
                                cmds.Add(CreateCommand(e.name.CapitalizeAll(), e));
                                break;
                            }
                }

            cmds.Add(Break());
            // In focus mode, the leftover known actors follow the evidence so the player can jump
            // to another actor.
            if (Focus != null)
                foreach (Actor a in working)
                    cmds.Add(CreateCommand(a.name.CapitalizeAll(), a));

            return cmds;
        }

        /// <summary>
        /// Handles commands that have no Action of their own: "&lt;&lt;" leaves the notepad, an
        /// Actor becomes the new focus, and an Evidence item opens the evidence screen focused on
        /// it.
        /// </summary>
        public override void Exec(object data)
        {
            if ((data as string) == "<<")
            {
                Main.GlobalReset();
                return;
            }
            Actor a = data as Actor;
            if (a != null)
            {
                Focus = a;
                Select();
            }
            Evidence e = data as Evidence;
            if (e != null)
            {
                Adventure.evidencestate.Focus = e;
                Adventure.evidencestate.Select();
            }
        }
    }

    class PhoneState : GameState
    {
        public PhoneState()
        {
        }

        public override List<Command> Begin()
        {
            List<Command> cmds = base.Begin();
            if (Adventure.police.buy > 0)
                cmds.Add(CreateCommand("Police", "police").Style(Main.SButton));
            // Only known, living actors who are away from the current location and have not given
            // a statement can be called.
            foreach (Actor a in Adventure.Actors)
                if (a.Known && !a.dead && a.at != Adventure.Here && !a.statgiven)
                    cmds.Add(CreateCommand(a.name.CapitalizeAll(), a));
            cmds.Add(CreateCommand("<<", "<<"));
            return cmds;
        }

        public override void Exec(object data)
        {
            if ((data as string) == "<<")
            {
                Main.GlobalReset();
                return;
            }
            if ((data as string) == "police")
            {
                // Tries "official" first and falls back to "police records". A request is used up
                // only when one of them returns a line.
                string line = World.Investigate(null, "official");
                if (line == null)
                    line = World.Investigate(null, "police records");
                if (line != null)
                    Adventure.police.buy--;
                if (line == null)
                    line = "Sorry, got nothing for ya...";
                Main.PrintLine(line);
                Select();
            }
            else
            {
                Actor a = data as Actor;
                if (a != null)
                {
                    // After the reply, Select rebuilds the phone list so more calls can be made.
                    string line = Adventure.Interview(a) ?? "Sorry, I got nothing for you...";
                    Main.PrintLine(line);
                    Select();
                }
            }
        }
    }

    class EvidenceState : GameState
    {
        /// <summary>
        /// Item being inspected, or null for the plain list. The notepad sets it before calling
        /// Select.
        /// </summary>
        public Evidence Focus;

        public EvidenceState()
        {
        }

        public override List<Command> Begin()
        {
            exit = false;
            var cmds = base.Begin();
            if (Focus != null)
            {
                Evidence e = Focus;
                // Clicking either the name or the description clears the focus.
                cmds.Add(CreateCommand(e.name.CapitalizeAll(), e).Action(c => { Focus = null; Select(); }));
                // Uses the type when there is no description, and strips asterisks before display.
                string desc = e.desc ?? e.type;
                desc = desc.Replace("*", string.Empty);
                cmds.Add(CreateCommand(desc, null).Style(Main.SAction, true).Icon("Sample").Action(c => { Focus = null; Select(); }));
                // Each trace adds three commands. First its tag, or an unlabeled link costed with
                // the mask when it is masked. Then its text. Then the source actor's name once the
                // trace is identified, or a "?" link until then.
                foreach (Evidence.Trace t in e.traces)
                {
                    if (t.mask != null)
                        cmds.Add(CreateCommand(string.Empty, t).Cost(t.mask).Style(Main.SLink));
                    else
                        cmds.Add(CreateCommand(t.tag, t));
                    cmds.Add(CreateCommand(t.ToString(), t).Style(Main.SAction).Icon("Sample"));
                    Actor a = t.from as Actor;
                    if (t.identified)
                        cmds.Add(CreateCommand(a.name, a));
                    else
                        cmds.Add(CreateCommand(string.Empty, t).Cost("?").Style(Main.SLink));
                }
                cmds.Add(Break());
                cmds.Add(CreateCommand("<<", "<<"));
            }
            // The focused item is left out of this list because it is already shown above.
            foreach (Evidence e in Evidence.AllEvidence)
                if (e.Known && !e.invisible && Focus != e)
                    cmds.Add(CreateCommand(e.name.CapitalizeAll(), e));
            if (Focus == null)
                cmds.Add(CreateCommand("<<", "<<"));
            return cmds;
        }

        public override void Exec(object data)
        {
            if ((data as string) == "<<")
            {
                // With a focus, the first "<<" returns to the plain list, and only a second "<<"
                // leaves the screen.
                if (Focus == null)
                    Main.GlobalReset();
                else
                {
                    Focus = null;
                    Select();
                }
                return;
            }
            // An actor opens the notepad focused on that actor.
            Actor a = data as Actor;
            if (a != null)
            {
                Adventure.notepadstate.Focus = a;
                Main.main.SetState(Adventure.notepadstate);
            }
            Evidence e = data as Evidence;
            if (e != null)
            {
                Focus = e;
                Select();
            }
            else
            {
                Evidence.Trace t = data as Evidence.Trace;
                if (t != null)
                {
                    // An identified trace sends its source actor to the bonus state, and an
                    // unidentified one leads to sample matching.
                    if (t.identified)
                    {
                        Adventure.bonusstate.who = t.from as Actor;
                        Main.main.SetState(Adventure.bonusstate);
                    }
                    else
                    {
                        // Counts the known roster nodes that carry this trace's tag, and how many
                        // of them are still untried. For example, three candidates that have all
                        // been tried give all 3 and untried 0, so the allsamples hint is shown
                        // instead of the sample screen.
                        int all = 0;
                        int untried = 0;
                        foreach (Drama.INode n in World.Roster.Nodes)
                        {
                            global::Adventure.Node n1 = n as global::Adventure.Node;
                            if (n1 != null && n1.Known && n1.samples.Contains(t.tag))
                            {
                                all++;
                                if (!Evidence.TriedSample(t, n1))
                                    untried++;
                            }
                        }
                        if (all == 0)
                            Hints.Display("nosamples");
                        else if (untried == 0)
                            Hints.Display("allsamples");
                        else
                        {
                            Adventure.samplestate.trace = t;
                            Main.main.SetState(Adventure.samplestate);
                        }
                    }
                }
            }
        }
    }
}
