/*
 * Models the clues of a case. Each Evidence registers itself in a global list and in the roster,
 * and is built with chained setters that add traces left by people, topics, an owner and an
 * optional clue sentence. Traces become identified either when they are created or when a matching
 * sample is verified. Becoming known or identified runs Update, which fills the evidence card,
 * carries identification across traces from the same source, marks sources known and, once the
 * first trace is identified, reveals the linked clue and activates its leverage actors.
 */
using System;
using System.Collections.Generic;
using Drama;
using Adventure;
using Engine;
using System.Linq;

namespace Game {

  class Evidence : Node, IMeta, IRole {
    public static List<Evidence> AllEvidence = new List<Evidence>();
    /// <summary>
    /// Returns the evidence that is still hidden, limited to one owner when an owner is given; a
    /// null owner returns every hidden item. Owners are compared by reference.
    /// </summary>
    public static List<Evidence> HiddenEvidence(INode owner = null) {
        var hid = new List<Evidence>();
        foreach (var ev in Evidence.AllEvidence) {  
            if (ev.hidden) {
                if (owner == null || ev.owner == owner) {
                    hid.Add(ev);
                }
            }
        }
        return hid;
    }
  
    public string type;
    public string name;
    public string desc;
    public string found;
    public List<Node> topics = new List<Node>();
    public List<Trace> traces = new List<Trace>();
    public TheatrePlot plot;
    public INode owner;
    public Room place;
    public Room location;
    public bool immovable;
    public bool hidden = true;
    public string hideout;
    public string find;
    public bool invisible;
    public string icon = "Book";
    public Sentence clue;

    /// <summary>
    /// A shared counter that gives each Evidence its own idstr suffix; the first one created gets
    /// typ#0.
    /// </summary>
    private static int id;
    private string idstr;

    /// <summary>
    /// One mark a node left on the evidence, such as a fingerprint or a signature; tries records
    /// every sample that has been compared against it.
    /// </summary>
    public class Trace : IMeta, INode, IRole {
        public Evidence parent;
        public INode from;
        public string tag;
        public string type;
        public string mask;
        public bool known;
        public bool identified;
        public HashSet<INode> tries = new HashSet<INode>();

        public Trace(INode f, string ty, string tg = null, bool k = true, bool i = false, string msk = null) {
          k = true;
          from = f;
          tag = tg ?? ty;
          type = ty;
          known = k;
          identified = i;
          // An unidentified identity trace gets a mask rendered from its source, using the
          // "initials" format unless msk names another one, so the reader sees only a partial
          // name.
          if (!identified && type == "identity") {
            mask = f.AsThing().ToString(msk ?? "initials", ' ');
          }
        }
        
        public INode node { get { return this; } }
        public IMeta root { get { return this; } } 
        public IActor agent { get { return null; } }
        /// <summary>
        /// The setter can only turn known on; assigning false leaves it as it is.
        /// </summary>
        public bool Known { get { return known; } set { known = known || value; } }
        public INode NewNode() { return this; }
        /// <summary>
        /// A match marks the trace identified, rebuilds the parent's card and prints it, and raises
        /// the source actor's priority. parent must already be set, which AddTrace does.
        /// </summary>
        public bool VerifySample(INode sample) {
          if (sample == from) {
            identified = true;
            parent.Update();
            parent.card.Print();
            (from as Actor).priority++;
            return true;
          }
          return false;
        }

        public override string ToString() {
          // ship is false only for identity traces. Identified identity traces print as "Tag:
          // name", and all other identified traces print as "name's tag".
          bool ship = !StringExtensions.MakeFlags("identity").Contains(type);
          if (identified) {
            if (ship) {
              return from.ToUniqueName() + "'s " + tag;
            } else {
              return tag.Capitalize() + ": " + from.ToUniqueName();
            }
          } else if (mask != null) {
            return tag.Capitalize() + ": " + mask;
          } else if (tag == "face") {
            Role r = from.root as Role;
            return "Unknown " + (r.male ? "male " : "female ") + tag;
          } else {
            return "Unknown " + tag;
          }

        }

    }

    public Evidence(string typ, string nam = null) {
      Evidence.AllEvidence.Add(this);
      type = typ;
      name = nam ?? typ;
      idstr = typ + "#" + id;
      id++;
      World.Roster.AddNode(this);
      
      // Evidence whose type matches any of the document flags gets a comma-separated list of
      // possible hideouts.
      if (EvidenceFactory.Documents.MakeFlags(',').TestFlagsAny(type, ',')) 
      hideout = "a file,some documents,some paperwork,an envelope stack,some letters";
    }

    /// <summary>
    /// With tr true (the default), the owner also leaves a fingerprint; SetOwnerPrint always adds
    /// one.
    /// </summary>
    public Evidence SetOwner(INode ow, bool tr = true) {
      owner = ow;
      if (tr) AddFingerprint(owner);
      return this;
    }

    public Evidence SetOwnerPrint(INode ow) {
      owner = ow;
      AddFingerprint(owner);
      return this;
    }

    public Evidence SetClue(Sentence c) {
      clue = c;
      return this;
    }

    public Evidence AddTrace(INode from, string type, string tag, bool known = true, bool idtf = false, string msk = null) {
      // A trace with the same source, type and tag as an existing one is ignored, so setup calls
      // can repeat.
      foreach (var t in traces) {
        if (t.from == from && t.type == type && t.tag == tag) {
          return this;
        }
      }
      traces.Add(new Trace(from, type, tag, known, idtf, msk) { parent = this });
      return this;
    }

    public Evidence AddIdentityTrace(INode f, string tag, string msk = null) {
      // Without a mask, the identity is identified from the start; with a mask, the trace stays
      // unidentified and shows the mask.
      AddTrace(f, "identity", tag, true, msk == null, msk);
      return this;
    }

    public Evidence AddTopic(string topic) {
      var n = Topic.Topics.Get(topic);
      if (n != null) topics.SetAdd(n);
      return this;
    }
    
    public Evidence AddPlace(Room r) {
      place = r;
      return this;
    }

    public INode node { get { return this; } }
    public override IMeta root { get { return this; } } 
    public INode NewNode() { return this; }
    public override string ToString() { return idstr; }
    public override string Title(bool shrt) { return name; }
    
    public override bool Known {
      get { return base.Known; }
      set {
        // Update runs only on the change from unknown to known, so card data and topic relations
        // are added once.
        if (value && !Known) {
          Update();
          foreach (var n in topics) n.AddRelation(idstr);
        }
        base.Known = value;
      }
    }

    /// <summary>
    /// The attempt is recorded before the test, so TriedSample reports it even when the sample
    /// fails. A target that is not a Trace always returns false.
    /// </summary>
    public static bool VerifySample(INode t, INode s) {
      var tr = t as Trace;
      if (tr != null) {
        tr.tries.Add(s);
        return tr.VerifySample(s);
      }
      return false;
    }

    public static bool TriedSample(INode t, INode s) {
      var tr = t as Trace;
      return tr.tries.Contains(s);
    }
    
    private void Update() {
      if (desc != null) card.AddData(this, new Paragraph(desc));
      // One identified identifier or identity trace identifies every other such trace from the
      // same source and adds its tag to that source's samples. Example: an identified face from X
      // also identifies X's handwriting.
      foreach (var t in traces) {
        if (t.identified && (t.type == "identifier" || t.type == "identity")) {
          foreach (var tt in traces) {
            if (!tt.identified && (tt.type == "identity" || tt.type == "identifier") && tt.from == t.from) {
              (t.from as Node).samples.Add(tt.tag);
              tt.identified = true;
            }
          }
        }
      }
      // Every trace is written to the card. Identified traces link their source to this evidence
      // and make the source known, and the actor's priority is raised the first time this happens.
      foreach (var tr in traces) {
        card.AddData(tr, new Paragraph(tr.ToString()));
        if (tr.identified) {
          this.AddRelation(tr.from.ToUniqueName());
          if (!tr.from.Known) {
            tr.from.Known = true;
            (tr.from as Actor).priority++;
          }
        }
      }

      if (owner != null) {
        this.AddRelation(owner.ToUniqueName());
        card.AddData(owner, new Paragraph("Found in posession of " + owner.ToUniqueName()));
      }
      // Evidence with no traces counts as conclusive; otherwise only the first trace decides.
      var known = traces.Count == 0 || traces[0].identified;

      if (known && place != null)
        place.known = true;
      if (known && clue != null && clue.Known == false) {
        clue.Known = true;
        World.CaseFile.Add(clue);
        // A desc that starts with * is taken to hold the proof text already and is kept.
        if (desc == null || !desc.StartsWith("*"))
          desc = "*This proves that " + clue.ToString() + ". ";

        // Each actor that holds leverage in the clue is activated by it.
        foreach (var role in clue.Collect("leverage")) {
          var actor = role.AsNode() as Actor;
          actor.Activate(clue);
        }
      }
    }

    public Evidence AddEvidence(string t, string n = null) {
      return new Evidence(t, n) { location = location };
    }
    
    public Evidence AddProp(string t, string n = null) {
      var p = AddEvidence(t, n);
      p.immovable = true;
      return p;
    }

    public void AddSender(INode f, string msk = null) {
      AddIdentityTrace(f, "sender", msk);
    }

    public void AddReceiver(INode f, string msk = null) {
      AddIdentityTrace(f, "receiver", msk);
    }

    /// <summary>
    /// Fingerprints and footprints use type "trace", so the cross-identification in Update never
    /// touches them.
    /// </summary>
    public void AddFingerprint(INode f) {
      AddTrace(f, "trace", "fingerprint", false);
    }

    public void AddFace(INode f) {
      AddTrace(f, "identifier", "face");
    }

    public void AddFootprint(INode f) {
      AddTrace(f, "trace", "footprint", false);
    }

    public void AddSignature(INode f, bool idtf = false) {
      AddTrace(f, "identifier", "signature", idtf: idtf);
    }

    public void AddAddress(INode f) {
      AddTrace(f, "identifier", "address");
    }

    public void AddHandwriting(INode f) {
      AddTrace(f, "identifier", "handwriting");
    }

    public void AddTypewriter(INode f) {
      AddTrace(f, "identifier", "typewriter");
    }

  }

}
