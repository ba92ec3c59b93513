/*
 * Themes such as motives that evidence and facts link to. Each Topic registers in the roster and
 * in the static Topics map under its name, and adding any relation makes it known.
 */
using System.Collections.Generic;
using Drama;
using Engine;
using Adventure;

namespace Game {
  class Topic : Node, IMeta, IRole {
    public static Dictionary<string, Node> Topics = new Dictionary<string, Node>();
    
    public float rot;
    public bool motive;

    private static int id;
    private string idstr;
    private string name;

    public Topic(string nam = null, bool mot = false) {
      name = nam;
      motive = mot;
      idstr = "??TOPIC??" + id;
      id++;
      World.Roster.AddNode(this);
      // Dictionary.Add throws on a repeated or null name, so each name can be created only once.
      Topics.Add(nam, this);
    }

    public INode node { get { return this; } }
    public override IMeta root { get { return this; } } 
    public INode NewNode() { return this; }
    public override string ToString() { return idstr; }
    public override string Title(bool shrt) { return name.Capitalize(); }
    public override void AddRelation(string r) {
      base.AddRelation(r); Known = true;
    }

    /// <summary>
    /// Only direct relations are checked, in either direction; with direct false the result is
    /// false.
    /// </summary>
    public bool Connected(Node actor, bool direct = false) {
      if (direct) if (Related(actor) || actor.Related(this)) return true;
      return false;
    }

  }

}
