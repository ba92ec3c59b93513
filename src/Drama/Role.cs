using System;
using System.Collections.Generic;
using System.Linq;
using Engine;

namespace Drama
{
    /// <summary>
    /// Generic role card should represent a type of a character 
    /// e.g. Police, Swimming Coach, Olympic Athlete, Victim, 
    /// </summary>
    class Role : PermanentElement, ICondition, IMeta, IRole      
    {
        /// <summary>
        /// Grammatical case constants.
        /// </summary>
        public const char Gen = '\'', Acc = '^', Nom = ' ';

        /// <summary>
        /// Used by the "desc" format, which falls back to the long name when desc is null.
        /// </summary>
        public string desc;
        /// <summary>
        /// How many past versions Detail looks back through.
        /// </summary>
        public int depth;
        /// <summary>
        /// The first node that uses this element.
        /// </summary>
        INode rootnode;
        
        /// <summary>
        /// Defaults to a neuter role.
        /// </summary>
        public Role() : this('n')
        {
        }
        /// <summary>
        /// Does not create a node, so node falls back to the root version's node.
        /// </summary>
        public Role(Role pst, bool det = true) : base(pst, det)
        {
            desc = pst.desc;
        }
        /// <summary>
        /// Registers a node for this role at construction.
        /// </summary>
        public Role(char gen)
        {
            rootnode = Global.NewNode(this);
            gender = gen;
        }
        public Role(char gen, string n, string d = null) : this(gen)
        {
            name = n;
            desc = d;
        }
        public IEnumerable<Role> history => this.History<Role>();
        public new Role past => base.past as Role;
        public new Role root => base.root as Role;
        /// <summary>
        /// A copied version has no node of its own, so it shares the root's node.
        /// </summary>
        public INode node => rootnode ?? root.rootnode;

        /// <summary>
        /// Checks this version first, then walks back at most past more versions. Example: past = 2
        /// checks this, past and past.past. A negative value never reaches 0, so the whole history
        /// is searched.
        /// </summary>
        public string PastDetail(string n, int past = 0)
        {
            string detail = base.Detail(n);
            if (detail != null) return detail;
            if (past == 0 || this.past == null) return null;
            return this.past.PastDetail(n, past - 1);
        }
        /// <summary>
        /// With depth 0 only this version's own details are seen.
        /// </summary>
        public override string Detail(string n)
        {
            return PastDetail(n, depth);
        }
        /// <summary>
        /// Counts the steps back from this to p. Returns -1 when p is not in the past chain.
        /// </summary>
        public int FindDepth(Role p)
        {
            if (p == this) return 0;
            int d = past == null ? -1 : past.FindDepth(p);
            return d < 0 ? -1 : d + 1;
        }
        /// <summary>
        /// Returns zero if this is a root.
        /// </summary>
        public int max_depth
        {
            get
            {
                // Counts the versions behind this one. Example: a chain of three versions gives 2
                // for the newest.
                int n = 0;
                Role c = past;
                while (c != null)
                {
                    n++;
                    c = c.past;
                }
                return n;
            }
        }
        public bool dead
        {
            get
            {
                return Detail("dead") == "yes";
            }
            set
            {
                // Stored as "yes"; clearing the detail rather than storing "no" makes dead false
                // again.
                if (value) SetDetail("dead", "yes", Nom);
                else ClearDetail("dead");
            }
        }
        public char gender
        {
            get
            {
                // A missing detail or any value other than "he" or "she" reads as neuter.
                switch (Detail("gender"))
                {
                    case "he": return 'm';
                    case "she": return 'f';
                    default: return 'n';
                }
            }
            set
            {
                // Anything other than 'm' or 'f' is stored as "it".
                SetDetail("gender", (value == 'm') ? "he" : (value == 'f') ? "she" : "it", Nom);
            }
        }
        public string name
        {
            // Without a name detail, the element's type name is used.
            get { return Detail("name") ?? type; }
            set { SetDetail("name", value, Nom); }
        }
        public string public_role
        {
            get { return Detail("public role"); }
            set { SetDetail("public role", value, Nom); }
        }
        /// <summary>
        /// Walks up the type chain from the element's own type. It returns the first type that is
        /// not hidden, not compound, and is also of the given kind, or null if none is.
        /// </summary>
        public string Public(string type)
        {
            TypeElement te = element_type;
            while (te != null)
            {
                if (!te.DetailBool("hidden") && te.IsAlsoKind(type) && !te.compound) return te.type;
                te = te.kind;
            }
            return null;
        }
        /// <summary>
        /// This is the most public role - the least specific.
        /// </summary>
        public string PublicRole
        {
            get
            {
                // The part left of the comma may have the form id^role. The id must name a Role,
                // and the text becomes that role's unique name plus "'s role". Example: "X^sister"
                // gives "<unique name of X>'s sister".
                string s = public_role;
                if (s != null)
                {
                    s = s.LeftOf(',');
                    string[] ss = s.Split(Acc);
                    if (ss.Length == 2)
                    {
                        Role r = Element.ElementFromId(ss[0]) as Role;
                        s = r.unique_name + "'s " + ss[1];
                    }
                }
                return s;
            }
        }
        public string role
        {
            get
            {
                // Read from the type's "roletype" detail, not from the role's own details.
                return element_type.Detail("roletype");
            }
        }
        public virtual string the
        {
            get
            {
                return element_type == null ? string.Empty : element_type.Detail("the");
            }
        }
        /// <summary>
        /// Convert.ToInt32 of a null string gives 0, so a missing year reads as 0.
        /// </summary>
        public int birth_year => Convert.ToInt32(Detail("birth_year"));
        public int death_year => Convert.ToInt32(Detail("death_year"));
        public int start_year => Convert.ToInt32(Detail("start_year"));
        /// <summary>
        /// real_age follows the chain back to the root version's birth year, while paper_age uses
        /// this version's detail. A later version with an edited birth year therefore keeps its
        /// real age. Example: a root birth year of 1900 gives 40.
        /// </summary>
        public int real_age => past == null ? 1940 - birth_year : past.real_age;
        public int app_age => 0;
        public int paper_age => 1940 - birth_year;
        public bool male => gender == 'm';
        public bool female => gender == 'f';
        public bool neuter => !male && !female;
        public char opposite => male ? 'f' : female ? 'm' : 'n';
        /// <summary>
        /// Built from the root's id, so every version of one role shares the same unique name.
        /// </summary>
        public virtual string unique_name
        {
            get
            {
                return "#" + root_id + "#";
            }
        }
        public static string Pronoun(char gen, char mode)
        {
            if (mode == Gen) return gen == 'm' ? "his" : gen == 'f' ? "her" : "its";
            if (mode == Acc) return gen == 'm' ? "him" : gen == 'f' ? "her" : "it";
            return gen == 'm' ? "he" : gen == 'f' ? "she" : "it";
        }
        /// <summary>
        /// The nominative form returns the raw gender detail. That is "he", "she" or "it" once
        /// gender has been set, and null if it never was.
        /// </summary>
        public virtual string Pronoun(char mode = Nom)
        {
            if (mode == Gen) return male ? "his" : female ? "her" : "its";
            if (mode == Acc) return male ? "him" : female ? "her" : "it";
            return Detail("gender");
        }
        public override string ToString(string op, char mode = Nom)
        {
            switch (op)
            {
                case "id": return id;
                case "name":
                case "long name":
                    return the + name + (mode == Gen ? "'s" : string.Empty);
                case "a name":
                    // The article is chosen by the first letter being a vowel. An empty name
                    // throws, and this format never adds "'s".
                    return ("aeiouAEIOU".Contains(name[0].ToString()) ? "an " : "a ") + name;
                case "short name":
                    return name + (mode == Gen ? "'s" : string.Empty);
                case "unique name":
                    return the + unique_name + (mode == Gen ? "'s" : string.Empty);
                case "type":
                    return type + (mode == Gen ? "'s" : string.Empty);
                case "role":
                    return role + (mode == Gen ? "'s" : string.Empty);
                case "public role":
                    string r = PublicRole;
                    // With no public role, people read as "someone" and other roles as
                    // "something".
                    if (r == null)
                    {
                        if (this is Person) r = "someone";
                        else r = "something";
                    }
                    return r + (mode == Gen ? "'s" : string.Empty);
                case "desc":    
                    return desc ?? ToString("long name", mode);
                case "pronoun":
                    return this.Pronoun(mode);
                case "random time":
                    // Picks a date 2 to 5 days before Global.Now; the long-time case below picks
                    // one 20 to 150 days before it.
                    TimeSpan ago = new TimeSpan(Engine.Rand.Rnd(2, 5), 0, 0, 0);
                    return (Global.Now - ago).ToLongDateString();
                case "random long time":
                    TimeSpan ago2 = new TimeSpan(Engine.Rand.Rnd(20, 150), 0, 0, 0);
                    return (Global.Now - ago2).ToLongDateString();
            }
            // Any other op is read as a detail. If it is missing, the type's detail of that name
            // is parsed and stored on this role, so later calls reuse the same text without
            // parsing again.
            string s = Detail(op);
            if (s == null && element_type != null)
            {
                s = element_type.Detail(op);
                if (s != null)
                {
                    s = s.Parse();
                    SetDetail(op, s);
                }
            }
            // An unknown op with no detail returns null, and no possessive is added to it.
            if (s != null) s += mode == Gen ? "'s" : string.Empty;
            return s;
        }
        public override string ToString()
        {
            return ToString("long name");
        }
        public override string ToShortString()
        {
            return ToString("short name");
        }
        public static Role PlotElementFromId(string id)
        {
            PermanentElement p = ElementFromId(id);
            if (p == null || ! (p is Role)) return null;
            return p as Role;
        }
        public bool Contained(List<Role> e)
        {
            return e != null && e.Contains(this);
        }
        public bool ContainedRoot(List<Role> e)
        {
            // Also matches when only this role's root version is in the list.
            return e != null && (e.Contains(this) || e.Contains(root));
        }
        public bool ContainedName(List<string> e)
        {
            return e != null && e.Contains(unique_name);
        }
        /// <summary>
        /// Matches by unique name, so any version sharing this root counts as contained.
        /// </summary>
        public bool ContainedName(List<Role> e)
        {
            if (e == null) return false;
            foreach (Role r in e)
            {
                if (r.unique_name == unique_name) return true;
            }
            return false;
        }
        public INode NewNode()
        {
            // Creates the node only on first call and keeps it in rootnode.
            return rootnode ?? (rootnode = Global.NewNode(this));
        }
        public virtual Role ResetGender(char gen)
        {
            gender = gen;
            return this;
        }
        public static List<obj> Or<obj>(List<obj> a, List<obj> b)
        {
            // Keeps all of a, including any duplicates in it, then appends the items of b not
            // already present. Example: [x, y] with [y, z] gives [x, y, z].
            List<obj> ret = new List<obj>(a);
            foreach (obj o in b)
                if (!ret.Contains(o)) ret.Add(o);
            return ret;
        }
        public static List<obj> Diff<obj>(List<obj> a, List<obj> b)
        {
            // Keeps the items of a that are not in b, in a's order. Contains makes this and And
            // cost the product of the two list lengths.
            List<obj> ret = new List<obj>();
            foreach (obj o in a)
                if (!b.Contains(o)) ret.Add(o);
            return ret;
        }
        public static List<obj> And<obj>(List<obj> a, List<obj> b)
        {
            List<obj> ret = new List<obj>();
            foreach (obj o in a)
                if (b.Contains(o)) ret.Add(o);
            return ret;
        }
        public static List<Role> NotRole(string role, List<Role> i)
        {
            List<Role> ret = new List<Role>();
            foreach (Role o in i)
                if (o.role != role)
                    ret.Add(o);
            return ret;
        }
        public static List<Role> Not(List<Role> not, List<Role> i)
        {
            List<Role> ret = new List<Role>();
            foreach (Role o in i)
                if (!not.Contains(o))
                    ret.Add(o);
            return ret;
        }
        public static List<Role> Alive<obj>(List<obj> i) where obj : Role
        {
            List<Role> ret = new List<Role>();
            foreach (obj o in i)
                if (!o.dead)
                    ret.Add(o);
            return ret;
        }
        public static List<Role> Free<obj>(List<obj> i) where obj : Role
        {
            List<Role> ret = new List<Role>();
            foreach (obj o in i)
                if (o.locked <= 0)
                    ret.Add(o);
            return ret;
        }
        public static List<Role> Dead<obj>(List<obj> i) where obj : Role
        {
            List<Role> ret = new List<Role>();
            foreach (obj o in i)
                if (o.dead)
                    ret.Add(o);
            return ret;
        }
        public string AddContact(string mtx, string id, string ct)
        {
            // The key is the matrix name plus the id, searched through the whole history. A
            // missing entry is stored on the root when ct is given. The method returns the
            // existing value, otherwise ct, or null.
            string s = PastDetail(mtx + " " + id, -1);
            if (ct != null && s == null)
            {
                s = ct;
                root.SetDetail(mtx + " " + id, ct);
            }
            return s;
        }
        public bool Match(object obj)
        {
            // AsRoot on the argument is compared by reference with this role.
            return obj.AsRoot() == this;
        }
    }
}
