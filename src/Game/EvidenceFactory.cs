/*
 * Builds the clue objects for a generated mystery from plot descriptions. Evidence(plot)
 * dispatches on plot.type to one plot method, which appends a summary sentence to TheStory and
 * creates evidence through the small factories (letters, notes, photos, gifts, registries). It
 * then runs the clue handlers over the plot's fact sentences and tags every evidence item created
 * during the call with the plot and its type. Complexity, TheStory and the murder fields are
 * static and shared by every call, so they build up across all the plots processed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Engine;
using Drama;
using Game;

namespace Game
{
	internal static class EvidenceFactory
	{
		/// <summary>
		/// Starts at 1 and grows by 10 for each plot handled by affair, blackmail, revenge,
		/// inheritance, coverup, falsevictim, manslaughter or theft. murder leaves it unchanged.
		/// </summary>
		public static int Complexity = 1;

		private static Dictionary<String, Int32> ig;

		/// <summary>
		/// Comma-separated evidence kinds; each is a kind passed to new Evidence by the factories
		/// below.
		/// </summary>
		public static String Documents = "note,letter,testament,clipping,record,document,account,photo,card";

		/// <summary>
		/// Receives one sentence per plot method, in the order the plots are processed. theft adds
		/// a second sentence when there is a mastermind.
		/// </summary>
		public static Drama.Paragraph TheStory = new Drama.Paragraph();

		/// <summary>
		/// MurderWeapon, MurderScene and Murderer are set only by murder and stay null until it
		/// runs.
		/// </summary>
		public static Evidence MurderWeapon;

		public static Evidence MurderScene;

		public static INode Murderer;

		/// <summary>
		/// Extension on any object. It matches evidence whose location is the same object, and with
		/// known set it keeps only evidence already marked Known. Where is deferred, so the result
		/// reflects AllEvidence when it is enumerated, not when this is called.
		/// </summary>
		public static IEnumerable<Evidence> ContainsEvidence(this object loc, Boolean known = false)
		{
			return Game.Evidence.AllEvidence.Where(w => w.location == loc && (!known || w.Known));
		}

		/// <summary>
		/// The query string joins feature names with '+' and marks excluded ones with '!'. The
		/// perpetrator is left out of the random pick and added afterwards, so the list always
		/// names them exactly once among the random suspects.
		/// </summary>
		public static Evidence AddSuspectList(Evidence ev, global::Adventure.TheatrePlot p, int min = 3, int max = 4)
		{
			List<Role> r = Element.Collect<Role> ("!perpetrator+person+!victim+!offended party", p.features, "kinds");

			r = Rand.RndCount<Role> (r, Rand.Rnd(min -1, max - 1));
			
			r.Add (p.Feature ("perpetrator"));
			
			r = Rand.RndFloat<Role> (r, 1f);

			foreach(Role o in r)
			{
				// Each suspect gets a trace with either a null format or "initials", chosen
				// independently per suspect.
				ev.AddIdentityTrace(o.AsNode(), "suspect", Rand.Chance(1) ? null : "initials");
			}
			
			ev.find = "Police Station";
			
			return ev;
		}

		/// <summary>
		/// Roles a and b are excluded from the random pick and then added explicitly. Both always
		/// appear in the registry, and neither appears twice. Each guest gets an initials trace
		/// plus a signature to match against.
		/// </summary>
		public static Evidence AddHotelRegistry(Evidence ev, global::Adventure.TheatrePlot p, String a, String b, int min = 3, int max = 4)
		{
			List<Role> r = Element.Collect<Role> ("!"+a+"+!"+b+"+person", p.features, "kinds");

			r = Rand.RndCount<Role> (r, Rand.Rnd(min -1, max - 1));

			r.Add (p.Feature (a));
			
			r.Add (p.Feature (b));
			
			r = Rand.RndFloat<Role> (r, 1f);

			foreach(Role o in r)
			{
				ev.AddIdentityTrace(o.AsNode(), "guest", "initials");
				ev.AddSignature(o.AsNode(), false);
			}

			ev.find = "Emerald Hotel";
			
			ev.desc = "Emerald Hotel guest registry list. Match the guests' signatures to reveal their identities.";
			
			return ev;
		}

		public static Evidence Photo(INode f, String n)
		{
			Evidence e = new Evidence("photo", n);
			e.AddFace(f);
			return e;
		}
		
		/// <summary>
		/// t is used as the evidence kind, so the caller chooses what sort of item marks the room.
		/// </summary>
		public static Evidence Location(Room p, String t, String n)
		{
			Evidence e = new Evidence(t, n);
			e.AddPlace(p);
			return e;
		}

		public static Evidence BusinessCard(INode f)
		{
			Evidence e = new Evidence("card", f.ToUniqueName() + "' business card");
			e.AddTrace(f, "identifier", "address", true, true);
			return e;
		}
		
		/// <summary>
		/// f is cast to Actor, and that cast result is used both to skip the owner and to test
		/// relations. An actor is a candidate if related in either direction, or else on a random
		/// chance. The candidates are then cut to a random count.
		/// </summary>
		public static Evidence AddressBook(INode f)
		{
			Evidence e = new Evidence("document", "address book");

			List<INode> actors = new List<INode>();
			
			Actor a = f as Actor;
			
			foreach(Actor t in Adventure.Actors)
			{
				if(t != a && (t.Related(a) || a.Related(t) || Rand.Chance(2)))
					actors.SetAdd(t);
			}

			actors = Rand.RndCount<INode> (actors, Rand.Rnd (3, 4));

			e.AddSignature(a);
			
			foreach(INode n in actors)
			{
				e.AddTrace(n, "identifier", "address", true, true);
			}
			
			// Marked invisible after the owner's signature and the address traces are attached.
			e.invisible = true;

			return e;
		}

		/// <summary>
		/// f is the testator and t the heir. The testator is traced twice, as the will's subject
		/// and as the signature. Ownership falls randomly to either party, so the document may turn
		/// up with the heir.
		/// </summary>
		public static Evidence LastTestament(INode f, INode t, String n)
		{
			Evidence e = new Evidence("testament", n);
			e.AddTrace(f, "identity", "will", true, true);
			e.AddTrace(f, "identifier", "signature", true, true);
			e.AddTrace(t, "identity", "heir", true, true);
			e.AddTopic("inheritance");

			if(Rand.Chance(1))
				e.SetOwner (f);
			else
				e.SetOwner (t);

			e.desc = "The victim's last will and testament. All potential heirs are automatically suspect.";

			return e;
		}

		/// <summary>
		/// The full-identity letter has named sender and receiver, the sender's handwriting and
		/// signature, and the receiver's address. A fingerprint is added only on a chance, and then
		/// it is either party's. The receiver always owns it.
		/// </summary>
		public static Evidence PersonalLetter(INode f, INode t, String n)
		{
			Evidence e = new Evidence("letter", n);
			e.AddSender(f);
			e.AddReceiver(t);
			e.AddHandwriting(f);
			e.AddSignature(f, false);
			e.AddAddress(t);
			
			if(Rand.Chance( 1))
			{
				if(Rand.Chance( 1))
					e.AddFingerprint(f);
				else
					e.AddFingerprint(t);
			}
			
			e.SetOwner(t);

			return e;
		}

		/// <summary>
		/// Unlike PersonalLetter, the sender and receiver are each optional and shown only by
		/// initial or initials, and there is no signature. The writing is handwriting or
		/// typewriter, so it can still be tied to f by matching.
		/// </summary>
		public static Evidence SecretLetter(INode f, INode t, String n)
		{
			Evidence e = new Evidence("letter", n);

			if(Rand.Chance( 1))
				e.AddSender(f, Rand.Chance( 1) ? "initial" : "initials");

			if(Rand.Chance( 1))
				e.AddReceiver(t, Rand.Chance( 1) ? "initial" : "initials");

			if(Rand.Chance( 1))
				e.AddHandwriting(f);
			else
				e.AddTypewriter(f);

			e.AddAddress(t);
			
			if(Rand.Chance( 1))
			{
				if(Rand.Chance( 1))
					e.AddFingerprint(f);
				else
					e.AddFingerprint(t);
			}
			
			e.SetOwner(t);
			
			return e;
		}

		/// <summary>
		/// Named sender and receiver with a signature, but typed rather than handwritten.
		/// </summary>
		public static Evidence BusinessLetter(INode f, INode t, String n)
		{
			Evidence e = new Evidence("letter", n);
			e.AddSender(f);
			e.AddReceiver(t);
			e.AddSignature(f, false);
			e.AddTypewriter(f);
			e.AddAddress(t);
			
			if(Rand.Chance( 1))
			{
				if(Rand.Chance( 1))
					e.AddFingerprint(f);
				else
					e.AddFingerprint(t);
			}
			
			e.SetOwner(t);
			
			return e;
		}

		/// <summary>
		/// t may be null. The receiver trace is skipped, the fingerprint falls back to the sender,
		/// and the sender becomes owner.
		/// </summary>
		public static Evidence Note(INode f, INode t, String n)
		{
			Evidence e = new Evidence("note", n);
			
			// Appends another hiding place to the comma-separated hideout list instead of
			// replacing it.
			e.hideout += ",a crumpled up note";

			if(Rand.Chance( 1))
				e.AddSender(f, Rand.Chance( 1) ? "initial" : "initials");

			if(t != null && Rand.Chance( 2))
				e.AddReceiver(t, Rand.Chance( 1) ? "initial" : "initials");

			if(Rand.Chance( 1))
				e.AddHandwriting(f);
			else
				e.AddTypewriter(f);
			
			if(Rand.Chance( 1))
			{
				if(Rand.Chance( 1) || t == null)
					e.AddFingerprint(f);
				else
					e.AddFingerprint(t);
			}
			
			e.SetOwner( t ?? f);

			return e;
		}

		/// <summary>
		/// f is the giver, and its Role's male flag picks which list the item name is drawn from.
		/// The receiver owns the gift and is the only one who can leave a fingerprint on it. Either
		/// party may be engraved, by initial or initials.
		/// </summary>
		public static Evidence Gift(INode f, INode t)
		{
			String n = null;

			if((f.AsRole() as Role).male)
				n = Rand.Rnd(
						"tobacco box,pocket watch,pen knife,ring,wrist watch".MakeFlags());
			else
				n = Rand.Rnd(
						"medallion,ring,necklace,wrist watch".MakeFlags());

			n = "silver " + n;
			
			Evidence e = new Evidence("gift", n);

			if(Rand.Chance( 1))
				e.AddIdentityTrace(f, "engraving", Rand.Chance( 1) ? "initial" : "initials");

			if(Rand.Chance( 1))
				e.AddIdentityTrace(t, "engraving", Rand.Chance( 1) ? "initial" : "initials");

			if(Rand.Chance( 1))
				e.AddFingerprint(t);

			e.SetOwner(t);
			e.AddTopic("inheritance");
			e.AddTopic("affair");
			
			e.icon = "Diamond";
			
			e.hideout = "jewelry box";

			e.desc = "A very expensive personal gift. Could be evidence of an affair or just two people being close friends.";

			return e;
		}

		/// <summary>
		/// The blackmailer takes ownership of two randomly chosen hidden evidence items. An
		/// optional bank withdrawal traced to the victim and a deposit traced to the blackmailer
		/// can pair up as money-trail evidence. Only the blackmail note is returned, while the bank
		/// records are left unreturned.
		/// </summary>
		public static Evidence blackmail(global::Adventure.TheatrePlot plot)
		{
			Complexity += 10;
				
			var k = plot.Feature("blackmailer").AsNode ();
			var l = plot.Feature("blackmailed").AsNode ();

			Sentence b = new Sentence( (k as Actor).meta);
			b.AddString(" was blackmailing ");
			b.AddField( (l as Actor).meta, '^');
			
			b.break_after = true;

			TheStory.AddSentence(b);

			// HiddenEvidence is queried after earlier plots have run, so this reassigns items
			// those plots created.
			foreach(Evidence e in Rand.RndCount<Evidence>(Game.Evidence.HiddenEvidence(), 2))
			{
				e.SetOwner(k);
			}
			
			if(Rand.Chance(1))
			{
				Evidence e = new Evidence("account", "large sum withdrawal");
				
				e.AddIdentityTrace(l, "account");

				e.AddTopic("money");
			
				e.icon = "Cash";
				e.find = "Bank";

				e.desc = "Whoa! Somebody must have dried their account out on this sum...";
			}
			
			if(Rand.Chance(1))
			{
				Evidence e = new Evidence("account", "large sum deposit");
				
				e.AddIdentityTrace(k, "account");
				
				e.AddTopic("money");
				
				e.icon = "Cash";
				e.find = "Bank";
				
				e.desc = "Whoa! A nice little earning there, wonder if it was legit...";
			}

			Evidence ev1 = Note(k, l, "blackmail note");
			
			ev1.desc = "The note says: pay up or your dirty little secret gets out!";

			return ev1;
		}

		/// <summary>
		/// The optional hotel registry is built before the sentence and uses the lover and cheater
		/// roles. The sentence also names the spouse feature. The gifts and indecent photos are
		/// each optional and independent. The love letter goes from lover to cheater and is always
		/// returned.
		/// </summary>
		public static Evidence affair(global::Adventure.TheatrePlot plot)
		{
			Complexity += 10;
				
			if(Rand.Chance(2))
			{
				Evidence e = new Evidence("record", "hotel guest list");
							
				AddHotelRegistry(e, plot, "lover", "cheater");
	
				e.AddTopic("revenge");
			}

			var l = plot.Feature("lover").AsNode ();
			var k = plot.Feature("cheater").AsNode ();

			Sentence b = new Sentence( (k as Actor).meta);
			b.AddString(", married to ");
			b.AddField(plot.Feature("spouse"), '^');
			b.AddString(", was having an affair with ");
			b.AddField( (l as Actor).meta, '^');
			
			b.break_after = true;

			TheStory.AddSentence(b);

			if(Rand.Chance(1))
			{
				Gift(l, k);
			}
			
			if(Rand.Chance(1))
			{
				Gift(k, l);
			}
			
			if(Rand.Chance(1))
			{
				Evidence ev2 = Photo (l, "indecent photos");
				
				ev2.AddFace(k);

				ev2.SetOwner(Rand.Chance(1) ? l : k);
				
				ev2.desc = "Some indecent photographs, most likely blackmail material.";
			}
			
			Evidence ev1 = SecretLetter(l, k, "love letter");
			
			ev1.desc = "It's a secret love letter, pointing towards an affair between two people.";

			return ev1;
		}
		
		/// <summary>
		/// Exactly one of three items is created: a registry pairing hunter and hunted, a torn
		/// photo of the hunted, or a framed photo of the cold case. The else-if means the second
		/// chance is only tried when the first fails.
		/// </summary>
		public static Evidence revenge(global::Adventure.TheatrePlot plot)
		{
			Complexity += 10;

			var h = plot.Feature("hunter").AsNode ();
			var d = plot.Feature("hunted").AsNode ();
			var cold = plot.Feature("cold case").AsNode ();

			Sentence b = new Sentence( (h as Actor).meta);
			b.AddString(" wanted to avenge the death");
			b.break_after = true;

			TheStory.AddSentence(b);

			foreach(Evidence e in Rand.RndCount<Evidence>(Game.Evidence.HiddenEvidence(), 2))
			{
				e.SetOwner(h);
			}

			if(Rand.Chance(2))
			{
				Evidence e = new Evidence("record", "hotel guest list");

				AddHotelRegistry(e, plot, "hunter", "hunted");

				e.AddTopic("affair");
			}
			else if(Rand.Chance(2))
			{
				Evidence e = Photo(d, "torn up photo");

				e.desc = "Hmmm. Seems like somebody holds a big grudge...";
			}
			else
			{			
				Evidence e = Photo(cold, "framed photo");

				e.desc = "A nicely framed photo, most likely a gift from a beloved person or a friend.";
			}
			
			Evidence ev1 = Note(h, d, "threatening note");
			
			ev1.desc = "The note says: you gonna pay for what you did!";

			return ev1;
		}
		
		/// <summary>
		/// The heir is the sentence subject, and the testament runs from the wealthy role to the
		/// heir.
		/// </summary>
		public static Evidence inheritance(global::Adventure.TheatrePlot plot)
		{
			Complexity += 10;
				
			var h = plot.Feature("wealthy").AsNode ();
			var d = plot.Feature("heir").AsNode ();

			Sentence b = new Sentence( (d as Actor).meta);
			b.AddString(" was to inherit from ");
			b.AddField( (h as Actor).meta, '^');
			b.break_after = true;

			TheStory.AddSentence(b);

			return LastTestament(h, d, "last testament");
		}
			
		/// <summary>
		/// The note's sender is the victim and its receiver the perpetrator. This matches the
		/// sentence: the victim knew about the crime and was pressuring the perpetrator.
		/// </summary>
		public static Evidence coverup(global::Adventure.TheatrePlot plot)
		{
			Complexity += 10;
				
			var h = plot.Feature("perpetrator").AsNode ();
			var d = plot.Feature("victim").AsNode ();

			Sentence b = new Sentence( (d as Actor).meta);
			b.AddString(" found out about the crime and had to be silenced");
			b.break_after = true;

			TheStory.AddSentence(b);

			foreach(Evidence e in Rand.RndCount<Evidence>(Game.Evidence.HiddenEvidence(), 2))
			{
				e.SetOwner(h);
			}

			Evidence ev1 = Note(d, h, "blackmail note");
			
			if(Rand.Chance(1))
			{
				ev1.desc = "The note says: pay up or your dirty little secret gets out!";
			}
			else
			{
				ev1.desc = "The note says: I know everything there's no point in denying it...";
			}

			ev1.AddTopic("blackmail");

			return ev1;
		}

		/// <summary>
		/// Adds only the story sentence; it creates no evidence and returns null.
		/// </summary>
		public static Evidence falsevictim(global::Adventure.TheatrePlot plot)
		{
			Complexity += 10;
				
			Sentence b = new Sentence(plot.Feature("target"));
			b.AddString(" was the intended victim");
			b.break_after = true;

			TheStory.AddSentence(b);

			return null;
		}

		/// <summary>
		/// h keeps the actual victim for the story sentence. d switches to the target when a target
		/// other than the victim exists, so the meeting note connects the intended target rather
		/// than the person killed. j keeps the killer even after k may be reassigned.
		/// </summary>
		public static Evidence murder(global::Adventure.TheatrePlot plot)
		{
			var d = plot.Feature("victim").AsNode ();

			var h = d;

			var n = plot.Feature("target+!victim");

			// An existing node named "testament#0" changes the heir query to also exclude the
			// killer. A new testament is always made when none exists, and otherwise only on a
			// chance. Example: with no testament and heirs [A, B], A becomes the heir and is
			// removed, and B may be added as a second heir trace.
			Evidence ta = World.Roster.FindNode("testament#0") as Evidence;

			List<Role> heirs = Element.Collect<Role> (ta == null ? "contact+!victim" : "contact+!victim+!killer", plot.features, "kinds");

			if(heirs.Count > 0 && (ta == null || Rand.Chance(1)))
			{
				heirs = Rand.RndFloat<Role> (heirs, 1f);

				if(ta == null || Rand.Chance (1))
				{
					ta = LastTestament(d, heirs[0].AsNode(), "last testament");

					heirs.RemoveAt(0);
				}

				if(heirs.Count > 0 && Rand.Chance(1))
				{
					ta.AddIdentityTrace(heirs[0].AsNode(), "heir");
				}
				
				ta.hidden = false;
			}

			var k = plot.Feature("killer");

			var j = k.AsNode ();

			if(n != null) d = n.AsNode();

			Sentence a = new Sentence(k);
			a.AddString(" murdered ");
			a.AddField( (h as Actor).meta, '^');
			a.break_after = true;

			TheStory.AddSentence(a);

			// k may become a red herring or support role, or null if none exists, which is why the
			// next block checks for null. The meeting note may therefore point at someone other
			// than the killer.
			if(Rand.Chance(1))
				k = plot.Feature("red herring|red herring|support");

			if(k != null && Rand.Chance( 1))
			{
				Evidence t;
				
				if(Rand.Chance(1))
				{
					t = Note(k.AsNode(), d, "meeting note").AddTopic("opportunity");
				}
				else
				{
					t = Note(d, k.AsNode(), "meeting note").AddTopic("opportunity");
				}

				t.hidden = false;
				
				t.desc = "The note says: meet me tonight...";
			}

			// Hidden evidence passed through RndFloat is reassigned to the real killer and
			// re-hidden.
			foreach(Evidence e in Rand.RndFloat<Evidence>(Game.Evidence.HiddenEvidence(), 0.3f))
			{
				e.SetOwner(j).hidden = true;
			}

			Evidence ev1 = new Evidence("site", "murder scene");
			
			ev1.icon = "Skull";
			// Each trace calls plot.Feature again with the same query, so separate traces can
			// point at different people among the killer, red herrings and non-victim contacts.
			// Only the first fingerprint is unconditional.
			ev1.AddFingerprint(plot.Feature("killer|red herring|contact+!victim").AsNode());
			
			if(!Rand.Chance(1))
				ev1.AddFingerprint(plot.Feature("killer|red herring|contact+!victim").AsNode());

			if(!Rand.Chance(2))
				ev1.AddFootprint(plot.Feature("killer|red herring|contact+!victim").AsNode());

			if(!Rand.Chance(2))
				ev1.AddFootprint(plot.Feature("killer|red herring|contact+!victim").AsNode());

			if(!Rand.Chance(1))
				ev1.AddTrace(plot.Feature("killer|red herring|contact+!victim").AsNode(), "trace", "cigarette butts", true);

			if(!Rand.Chance(2))
				ev1.AddTrace(plot.Feature("killer|red herring|contact+!victim").AsNode(), "trace", "cigarette butts", true);

			if(!Rand.Chance(1))
				ev1.AddTrace(plot.Feature("killer|red herring|contact+!victim").AsNode(), "trace", "button", true);

			ev1.AddTopic("opportunity");

			// Known from the start, so ContainsEvidence with known set includes it.
			ev1.Known = true;

			ev1.desc = "This file contains all the photos of trace evidence found at the murder scene. Match them to reveal potential suspects.";

			MurderScene = ev1;

			Murderer = j;
			
			MurderWeapon = new Evidence("weapon", "murder weapon").SetOwner(Murderer, false);
			
			// DifArrest controls whether the weapon carries the murderer's fingerprint to match,
			// or instead its description states the arrest bonus.
			if(Adventure.DifArrest)
				MurderWeapon.AddFingerprint(Murderer);
			
			MurderWeapon.icon = "Gun";
			
			if(Adventure.DifArrest)
				MurderWeapon.desc = "The murder weapon. Match the fingerprint found on it to reveal the murderer!";
			else
				MurderWeapon.desc = "The murder weapon. Adds +2 to any Arrest.";
			
			return null;
		}

		/// <summary>
		/// The suspect list is optional, and the old article is always made. ev1 is reused for
		/// each, so the method returns the written confession when one is made, and the article
		/// otherwise.
		/// </summary>
		public static Evidence manslaughter(global::Adventure.TheatrePlot plot)
		{
			Complexity += 10;
			
			var h = plot.Feature("victim").AsNode ();
			
			var j = plot.Feature("killer").AsNode ();

			Sentence a = new Sentence( (j as Actor).meta);
			a.AddString(" killed ");
			a.AddField( (h as Actor).meta, '^');
			a.AddString(" in a fit of rage");
			a.break_after = true;

			TheStory.AddSentence(a);

			Evidence ev1 = null;
			
			if(Rand.Chance(1))
			{
				ev1 = new Evidence("record", "suspect list");
				
				ev1.AddIdentityTrace(h, "victim");

				ev1.AddTopic("revenge");
				ev1.AddTopic("coverup");
				
				AddSuspectList(ev1, plot);
				
				ev1.desc = "A list of police suspects related to a cold case investigation.";
			}
			
			ev1 = new Evidence("clipping", "old article");
			
			ev1.desc = "A cold case article.";
			
			ev1.AddIdentityTrace(h, "victim", "initials");

			ev1.AddTopic("revenge");
			ev1.AddTopic("coverup");
			
			ev1.AddFace(h);

			ev1.find = "Daily Chthonicle";
			
			
			if(Rand.Chance(1))
			{
				ev1 = new Evidence("document", "written confession");
				
				ev1.AddHandwriting(j);

				ev1.AddTopic("revenge");
				ev1.AddTopic("coverup");
			
				// h is concatenated directly, so the text shows whatever the node's ToString
				// produces.
				ev1.desc = "A page torn from a journal, the writer confessing to the killing of " + h + ".";
			}

			return ev1;
		}

		/// <summary>
		/// The mastermind is optional, and h stays null without one. The stolen item is then owned
		/// by the mastermind if present, and otherwise by the thief, whose fingerprint it always
		/// carries. The suspect list and the article both add the item's node as a topic directly,
		/// alongside the "coverup" topic.
		/// </summary>
		public static Evidence theft(global::Adventure.TheatrePlot plot)
		{
			Complexity += 10;
			
			Role i = plot.Feature("stolen item");
			
			INode k = plot.Feature("offended party").AsNode ();

			INode l = plot.Feature("thief").AsNode ();

			Role j = plot.Feature("mastermind");
			
			INode h = j == null ? null : j.AsNode ();

			Sentence a = new Sentence( (l as Actor).meta);
			a.AddString(" stole some ");
			a.AddField(plot.Feature("stolen item"), '^');
			a.AddString(" from ");
			a.AddField( (k as Actor).meta, '^');
			a.break_after = true;

			TheStory.AddSentence(a);

			if(j != null)
			{
				a = new Sentence(j);
				a.AddString(" orchestrated the theft");
				a.break_after = true;

				TheStory.AddSentence(a);
			}
			
			Evidence ev1 = null;
			
			if(Rand.Chance(1))
			{
				ev1 = new Evidence("record", "suspect list");
				
				ev1.AddIdentityTrace(k, "offended party");
				
				AddSuspectList(ev1, plot);
				
				ev1.AddTopic("coverup");
				ev1.topics.Add(i.AsNode() as global::Adventure.Node);
				
				ev1.desc = "A list of police suspects related to a " + i.name + " theft investigation.";
			}
			
			ev1 = new Evidence("clipping", "old article");
			
			ev1.desc = "An article reporting on a " + i.ToLongString() + " theft.";
			
			ev1.AddIdentityTrace(k, "offended party", "initials");
			
			ev1.AddFace(k);

			ev1.AddTopic("coverup");
			ev1.topics.Add(i.AsNode() as global::Adventure.Node);

			ev1.find = "Daily Chthonicle";
			
			ev1 = new Evidence("item", i.ToLongString());
			
			ev1.desc = "The stolen item.";
			
			ev1.AddFingerprint(l);
			
			ev1.SetOwner(h ?? l);

			return ev1;
		}

		/// <summary>
		/// The count is taken before dispatch, and the plot methods' return values are discarded.
		/// The final loop reaches their output through AllEvidence, tagging every entry appended
		/// since that count with this plot and its type.
		/// </summary>
		public static void Evidence(global::Adventure.TheatrePlot plot)
		{
			Int32 i = Game.Evidence.AllEvidence.Count;
			
			switch(plot.type)
			{
				case "affair":
					affair(plot);
					break;
				case "blackmail":
					blackmail(plot);
					break;
				case "revenge":
					revenge(plot);
					break;
				case "coverup":
					coverup(plot);
					break;
				case "inheritance":
					inheritance(plot);
					break;
				case "false victim":
					falsevictim(plot);
					break;
				case "murder":
					murder(plot);
					break;
				case "theft":
					theft(plot);
					break;
				case "manslaughter":
					manslaughter(plot);
					break;
			}

			foreach(string k in plot.factsheet.Keys)
			{
				foreach(Drama.IFact f in plot.factsheet.Data(k))
				{
					// Sentences flagged "false" are skipped only on a chance, so some false facts
					// still produce clues.
					var s = f as Sentence;
					
					if(s.all_flags.Contains("false") && Rand.Chance(1))
						continue;

					foreach(var l in CluesFactory.Clues)
					{
						// For each clue key, every actor collected from the sentence under that
						// key is passed to the clue handler. The key is then added to the actor's
						// flags.
						foreach(var z in s.Collect(l.Key, true))
						{
							var w = z.AsNode() as Actor;
							
							l.Value(s, w);

							w.all_flags.SetAdd(l.Key);
						}

					}
				}
			}

			// Running after the clue handlers means evidence they create is also tagged with this
			// plot.
			for(Int32 j = i; j < Game.Evidence.AllEvidence.Count; j++)
			{
				Game.Evidence.AllEvidence[j].plot = plot;

				Game.Evidence.AllEvidence[j].AddTopic(plot.type);
			}
		}
	}
}
