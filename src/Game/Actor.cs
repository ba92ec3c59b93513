/*
 * Represents a character in a generated mystery. It gathers traits, relations and public roles
 * from Role metadata through AddMeta, moves between rooms as game minutes pass, and builds
 * descriptions and dialogue lines. Progress counts minutes down and calls Travel, which picks a
 * random hangout unless a one-shot forced destination is set. AddLeverage and AddStatement store
 * material the detective holds and link the actor to other named characters in it. ReactLeverage
 * and ReactStatement turn that material into spoken replies, and can fall back on
 * World.Investigate to surface a new fact and file it in the case file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Adventure;
using UnityEngine;
using Engine;
using Drama;

namespace Game {

    /// <summary>
    /// Node subclass whose root and agent overrides expose meta and agnt to Node's members.
    /// </summary>
    class Actor: Node {
        public string id;

        // properties
        public bool killer;
        /// <summary>
        /// These trait flags, and killer above, are only ever switched on. AddMeta ORs each one
        /// with the kinds of every Role it merges, so a trait from any role stays set.
        /// </summary>
        public bool monster;
        public bool dirty;
        public bool perpetrator;
        public bool lead;

        public string name;
        /// <summary>
        /// Overwritten by each Role passed to AddMeta, so the last merged role wins.
        /// </summary>
        public Drama.TypeElement role; //just basic type role (killer, butler, etc)
        /// <summary>
        /// Set only from the first Role of type job. title comes from the same role and is then
        /// added to public_role.
        /// </summary>
        public Drama.TypeElement job;
        public string title;

        // roles
        public List<string> public_role = new List<string>();

        /// <summary>
        /// Hides the base member of the same name. The constructor sets it, and root, Init, Title
        /// and the text methods read it.
        /// </summary>
        public new Role meta;

        /// <summary>
        /// Sprite indices filled in by InitIcons. face depends on meta's gender.
        /// </summary>
        public int face;
        public int fingerprint;
        public int footprint;
        public int cigbutt;
        public int button;
        /// <summary>
        /// Random scale between .7 and 1.2, set by InitIcons.
        /// </summary>
        public float buttonscale;

        public bool hashideout;
        public Evidence hasroom;
        public Evidence hasvilla;
        public Evidence hasgarage;
        public Evidence haspent;
        public Evidence hasoffice;

        public bool bpolice;
        public bool binvestigate;
        public bool cleared;
        public int invchecks;
        public int nervous;

        public Room home;
        public Room hideout;
        public Room at;
        /// <summary>
        /// Drawn once per actor at construction.
        /// </summary>
        public int interior = Rand.Rnd(0, 3);

        /// <summary>
        /// The two most recent facts passed to Activate. Desc renders them, newest first.
        /// </summary>
        public Drama.Sentence lastfact;
        public Drama.Sentence prelastfact;

        /// <summary>
        /// Minutes left before the next automatic Travel. Progress counts it down.
        /// </summary>
        public int travelnext;
        /// <summary>
        /// One-shot destination: Travel() uses it instead of a random hangout and then clears it.
        /// </summary>
        public Room travelforce;

        public Drama.IActor agnt;

        public string dlg;

        public List<Room> places = new List<Room>();
        public List<Room> rplaces = new List<Room>();

        public List<string> all_flags = new List<string>();
        public List<Room> hangouts = new List<Room>();
        /// <summary>
        /// Starts at 1 and rises by one on each Activate call.
        /// </summary>
        public int priority = 1;

        public List<Leverage> leverage = new List<Leverage>();
        public List<Leverage> statement = new List<Leverage>();
        public bool statgiven;

        public List<Actor> investigate = new List<Actor>();
        public int att_good;
        public int att_bad;
        public int next_call;
        public int checks;
        public int invstg_stage;

        /// <summary>
        /// Only stores the role. name and id stay null until Init runs, which AddMeta triggers on
        /// the first Role it merges.
        /// </summary>
        public Actor(Role e) {
            meta = e;
        }

        public void Travel(Room to) {
            at = to;
        }

        /// <summary>
        /// Draws from a copy of hangouts with the current room removed, and with Adventure.Here
        /// also removed when this actor owns it, so the random pick skips the room the actor stands
        /// in.
        /// </summary>
        public void Travel() {
            if (travelforce != null) {
                Travel(travelforce);
            } else {
                var ll = new List<Room>(hangouts);
                ll.Remove(at);
                if (Adventure.Here.owner == this)
                    ll.Remove(Adventure.Here);

                Travel(ll.RndSafe());
            }

            // Cleared on both paths, so a forced destination applies to a single move.
            travelforce = null;
        }

        /// <summary>
        /// Example: with travelnext at 5, Progress(10) leaves it at -5, so the actor travels and
        /// the counter restarts at a fresh Rand.Rnd(10, 30). The overshoot is not carried over.
        /// Dead actors do not move.
        /// </summary>
        public void Progress(int min) {
            if (dead)
                return;

            travelnext -= min;
            if (travelnext <= 0) {
                Travel();
                travelnext = Rand.Rnd(10, 30);
            }
        }

        /// <summary>
        /// Shifts lastfact into prelastfact so the two newest facts are kept, and raises priority.
        /// </summary>
        public void Activate(Drama.Sentence f) {
            prelastfact = lastfact;
            lastfact = f;
            priority++;

            // Sets the shared Adventure.Lock whenever Bonus is zero or below. This method never
            // clears the lock.
            if (Adventure.Bonus <= 0)
                Adventure.Lock = true;
        }

        /// <summary>
        /// Returns home unless a known hideout exists. In that case it returns whichever of hideout
        /// and home has the lower searched value, and a tie goes to the hideout.
        /// </summary>
        public Room room {
            get {
                if (hideout != null && hideout.known)
                    return hideout.searched > home.searched ? home : hideout;

                return home;
            }
        }

        public bool location {
            get {
                return meta.kinds.Contains("location");
            }
        }

        /// <summary>
        /// True once the inherited samples collection holds nine or more entries.
        /// </summary>
        public bool allsamples {
            get {
                return samples.Count >= 9;
            }
        }

        public override IMeta root {
            get {
                return meta;
            }
        }

        public override IActor agent {
            get {
                return agnt;
            }
        }

        public override void Revealed() {
        }

        public List<Theatre> OpenCases() {
            return null;
        }

        /// <summary>
        /// face is drawn from CharsB using meta's gender string as the key. The button is looked up
        /// with Get under a fixed key rather than drawn with Next.
        /// </summary>
        public void InitIcons() {
            face = SpriteLibs.CharsB.Next(meta.gender.ToString());
            fingerprint = SpriteLibs.Fingerprints.Next("");
            footprint = SpriteLibs.Footprints.Next("");
            cigbutt = SpriteLibs.Cigbutts.Next("");
            button = SpriteLibs.Buttons.Get("u");
            buttonscale = Rand.Rnd(.7f, 1.2f);
        }

        /// <summary>
        /// Copies the long name and root_id from meta. AddMeta calls it while id is still null.
        /// </summary>
        public void Init(Agent r = null) { 
            var o = meta;
            name = o.ToString("long name");
            id = o.root_id;
        }

        /// <summary>
        /// For a Person, the short form is the first character of meta's default string, a dot and
        /// the surname, and the long form is the long name. Other metas use their short name either
        /// way.
        /// </summary>
        public override string Title(bool shrt) {
            if (this.meta is Person) {
                if (shrt)
                    return this.meta.ToString()[0] + "." + this.meta.ToString("surname");

                return this.meta.ToString("long name");
            }

            return this.meta.ToString("short name");
        }

        /// <summary>
        /// For a Person, gives the first name followed by the surname's first character. Otherwise
        /// gives the short name.
        /// </summary>
        public string Title2() {
            if (this.meta is Person)
                return this.meta.ToString("first name") + " " + this.meta.ToString("surname")[0];

            return this.meta.ToString("short name");
        }

        /// <summary>
        /// Keeps only those public roles whose text begins with the name of a Known actor in
        /// Adventure.Actors. It joins them with commas and capitalizes the result. With none it
        /// returns an empty string, which Desc then replaces.
        /// </summary>
        public override string ToString() {
            var s = "";

            foreach (var r in public_role) {
                var f = false;
                foreach (var a in Adventure.Actors)
                    if (r.StartsWith(a.name) && a.Known) {
                        f = true;
                        break;
                    }

                if (!f)
                    continue;

                if (s.Length > 0)
                    s += ", ";

                s += r;
            }

            return s.Capitalize();
        }

        public string Desc(bool title = false) {
            string s = "";
            
            // Renders the two stored facts newest first, with every pronoun bound to this actor's
            // name and titles turned off. When title is set or there are no facts, it falls back
            // to ToString.
            if (!title && lastfact != null) {
                var g = new Grammar();
                g.no_titles = true;
                g.it = g.she = g.he = name;
                s = lastfact.Render(g, true).Capitalize() + ".";
                if (prelastfact != null) {
                    s += " " + prelastfact.Render(g, true).Capitalize() + ".";
                }
            }
            else
                s = ToString();

            // The client, victim and dead labels exclusively apply, checked in that order, so a
            // dead victim reads as the victim.
            if (this == Adventure.client)
                s = "The client. " + s;
            else if (this == Adventure.victim)
                s = "The victim. " + s;
            else if (dead)
                s = "The cold case. " + s;
            
            // The string is empty here only when no fact, no visible role and no label applied.
            if (s == string.Empty)
                s = "A witness.";
            return s;
        }

        /// <summary>
        /// Merges one Role into the actor. It can be called several times, and anything that is not
        /// a Role is ignored.
        /// </summary>
        public override void AddMeta(object o) {
            var r = o as Role;
            if (r == null) return;

            if (id == null)
                Init();

            role = r.element_type;

            // Labels in this comma list are kept out of public_role. Any other PublicRole is added
            // with SetAdd.
            if (r.PublicRole != null && !"lead,support,hidden role,hidden lead,support,witness".MakeFlags(',').Contains(r.PublicRole))
                public_role.SetAdd(r.PublicRole);

            // The first entry of each contact row is resolved to an element, and that element's
            // unique name is registered as a relation.
            foreach (var cont in r.root.Matrix("contact",true,' ','|')) {
                AddRelation(cont[0].ElementFromId().ToUniqueName());
            }

            // ORed, so a kind picked up from an earlier role is kept when a later role lacks it.
            dead = dead || r.kinds.Contains("dead");
            killer = killer || r.kinds.Contains("killer");
            perpetrator = perpetrator || r.kinds.Contains("perpetrator");
            lead = lead || r.kinds.Contains("lead");
            monster = monster || r.kinds.Contains("monster");
            dirty = dirty || r.kinds.Contains("dirty");

            if (job == null && r.IsType("job")) {
                job = r.element_type;
                title = r.Public("job");
            }

            // Runs on every call, so a title from an earlier job role is added again each time
            // another role is merged.
            if (title != null)
                public_role.SetAdd(title);

            card.Print();
        }

        /// <summary>
        /// Stores l in the given list. If this actor is named in the leverage sentence, it records
        /// a relation to each other named element. The sentence is then replaced by a new Sentence
        /// built from it and singled out on meta, while original_sentence still points at the
        /// earlier object.
        /// </summary>
        public void AddLeverage(Leverage l, List<Leverage> list) {
            list.Add(l);
            var names = l.sentence.Collect(null, true);
            if (meta.ContainedName(names))
                foreach (var r in names)
                    if (r.root != meta)
                        AddRelation(r.ToUniqueId());

            l.sentence = new Sentence(l.sentence);
            l.sentence.SingleOut(meta);
        }

        public void AddLeverage(Leverage l) {
            AddLeverage(l, leverage);
        }

        public void AddStatement(Leverage l) {
            AddLeverage(l, statement);
        }

        public string Quote(string r, Leverage l) {
            if (string.IsNullOrEmpty(r))
                return "No comment.";

            return r;
        }

        /// <summary>
        /// Tries these in order: a chance-gated retort for violent, weapon, break in or bribe
        /// flags; a new fact from ReactStatement, limited to sentences flagged leverage and
        /// skipping MakeStatement; a second set of chance-gated retorts for the same flags; and
        /// finally "So what?". Only that last path sets dlg.
        /// </summary>
        public string ReactLeverage(Leverage l) {
            if (l.flags.Contains("violent") && Rand.Chance(1))
                return "Yeah wanna punch on the nose?";

            if (l.flags.Contains("weapon") && Rand.Chance(1))
                return "Yeah you could be the next one I shoot...";

            if (l.flags.Contains("break in") && Rand.Chance(2))
                return "Oh? Where did you get this info? Should I inform the police?";

            if (l.flags.Contains("bribe") && Rand.Chance(2))
                return "Oh? Whom did you have to bribe to get that info?";

            var s = ReactStatement(l,false,sent=>sent.all_flags.Contains("leverage"));
            if (s != null)
                return s + ".";

            if (l.flags.Contains("violent") && Rand.Chance(1))
                return "Yeah maybe it'd be safer for you not to talk to me then eh?";

            if (l.flags.Contains("weapon") && Rand.Chance(1))
                return "I use my gun for target practice";

            if (l.flags.Contains("break in") && Rand.Chance(2))
                return "Oh? I say you're sticking your nose where it doesn't belong...";

            if (l.flags.Contains("bribe") && Rand.Chance(2))
                return "Who told you that? I could sue you for slander you know!";

            s = "So what?";

            dlg = "sowhat";
            return s;
        }

        /// <summary>
        /// Returns a canned reply chosen by l's flags and random chances. It returns null when l is
        /// null or no branch fires. claim is checked first, so a claim that also carries sensation
        /// can still get a claim line.
        /// </summary>
        public string MakeStatement(Leverage l) {
            if (l != null) {
                if (l.flags.Contains("claim") && Rand.Chance(1)) {
                    if (l.flags.Contains("false") && Rand.Chance(1))
                        return "Yeah I'm actually no longer so sure about that...";
                    if (Rand.Chance(1))
                        return "*Yes I think I'm gonna stick to that.";
                    else
                        return "*I stand behind that one hundred percent.";
                }

                if (l.flags.Contains("sensation") && Rand.Chance(1))
                    return "How amazing is it not?";

                if (l.flags.Contains("horror") && Rand.Chance(1))
                    return "It is horrifying indeed.";

                if (l.flags.Contains("obscure") && Rand.Chance(1))
                    if (l.flags.Contains("claim"))
                        return "And yet it appears to be so, Mr Craft.";
                    else
                        return "How extremely odd is it not, Mr Craft?";
            }
            return null;
        }

        /// <summary>
        /// With stat set, a canned reply from MakeStatement is tried first. Because MakeStatement
        /// is random, it is tried again after a search that finds nothing.
        /// </summary>
        public string ReactStatement(Leverage l, bool stat = true, Sentence.Verify ver = null) {
            if (stat) {
                var s = MakeStatement(l);
                if (s != null)
                    return s;
            }
            string r = null;
            var rewrite = true;
            var bits = "claim";
            // Chooses what World.Investigate looks for. Official leverage is rewritten as
            // official, and a policeman's leverage as police records. Everything else, including a
            // null l, searches claims without rewriting.
            if (l == null)
                rewrite = false;
            else if (l.flags.TestFlagsAny("official",','))
                bits = "official";
            else if (this.title == "policeman")
                bits = "police records";
            else
                rewrite = false;

            // The filter keeps sentences that pass ver, when ver is given, and whose leverage
            // names do not include this actor.
            var f = World.Investigate(rewrite, bits, null, null, s => {
                var ss = s as Sentence;
                if (ver != null && !ver(ss))
                    return false;

                return !meta.ContainedName(ss.Collect("leverage",true));
            }, null);
            if (f != null) {
                f.Reveal();
                World.CaseFile.Add(f as Sentence);
                // A fact that was not rewritten is attached to a case file. A claim goes to the
                // node of its first subject, and anything else goes to this actor.
                if (!rewrite) {
                    if (f.IsAnyFlags("claim"))
                        (f.About("subject").First().AsNode() as ICaseFile).AddFact(f);
                    else
                        AddFact(f);
                }
                var gr = new Grammar();
                gr.I = meta.unique_name;
                gr.no_titles = true;
                r = (f as Sentence).Render(gr, true);
                r = r.Replace("I claimed that ","Did you know that ");
                r = r.Replace("I claimed ","Did you know that ");
                statgiven = true;
                return r + ".";
            } else {
                if (stat) {
                    var s = MakeStatement(l);
                    if (s != null)
                        return s;
                }
                return null;
            }
        }
    }
}
