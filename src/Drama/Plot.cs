using System;
using System.Collections.Generic;
using System.Linq;

namespace Drama
{
    /// <summary>
    /// Plot creation.
    /// </summary>
    class Plot : Role, IMeta, IReality, IEvent      
    {
        /// <summary>
        /// Holds both people and props; actors and props split it by whether an entry is a Person,
        /// and each getter builds a new list on every read.
        /// </summary>
        public List<Role> features = new List<Role>();
        public Plot()
        {
        }
        public Plot(Plot pst) : base(pst)
        {
        }
        public new Plot past => base.past as Plot;
        public new Plot root => base.root as Plot;
        /// <summary>
        /// Returns the first feature whose node is n, compared by reference, or null when none
        /// matches.
        /// </summary>
        public IMeta Actor(INode n)
        {
            foreach (Role r in features)
                if (r.node == n) return r;
            return null;
        }
        /// <summary>
        /// Copies the matches into a new list, so later changes to features don't show in the
        /// result. A null cnd keeps every feature.
        /// </summary>
        public IEnumerable<object> Actors(Predicate<object> cnd = null)
        {
            List<object> av = new List<object>();
            IEnumerable<object> actorset = from r in features where cnd == null || cnd(r) == true select r;

            foreach (Role r in actorset) av.Add(r);
            return av;
        }
        public List<Person> actors
        {
            get
            {
                List<Person> p = new List<Person>();
                foreach (Role x in features)
                    if (x is Person)
                        p.Add(x as Person);
                return p;
            }
        }
        public List<Role> props
        {
            get
            {
                List<Role> p = new List<Role>();
                foreach (Role x in features)
                    if (!(x is Person))
                        p.Add(x);
                return p;
            }
        }
        public int Count
        {
            get
            {
                return features.Count;
            }
        }
        /// <summary>
        /// A null role matches any kind and ' ' matches any gender. Gender is one of 'm', 'f' or
        /// 'n' as read by Role.gender.
        /// </summary>
        public List<Role> Features(string role, char gen = ' ')
        {
            List<Role> per = new List<Role>();
            foreach (Role p in features)
                if ((role == null || p.IsDetailAny("kinds", role)) && (gen == ' ' || gen == p.gender))
                    per.Add(p);
            return per;
        }
        public List<Role> Features(char gen)
        {
            List<Role> per = new List<Role>();
            foreach (Role p in features)
                if (gen == p.gender)
                    per.Add(p);
            return per;
        }
        /// <summary>
        /// Compares with string ==, so a null value selects the features whose Detail returns null.
        /// </summary>
        public List<Role> Features(string detail, string value)
        {
            List<Role> per = new List<Role>();
            foreach (Role p in features)
                if (p.Detail(detail) == value)
                    per.Add(p);
            return per;
        }
        public Role Feature(string role)
        {
            return Engine.Rand.RndSafe<Role>(Collect<Role>(role, features, "kinds"));
        }
        public Role UniqueName(string un)
        {
            foreach (Role p in features)
                if (p.unique_name == un)
                    return p;
            return null;

        }
        public Role Alive(string role)
        {
            return Engine.Rand.RndSafe<Role>(Alive(Features(role)));
        }
        /// <summary>
        /// Returns null on no match rather than calling Rnd with an empty list.
        /// </summary>
        public Role Rnd(string role, char gen = ' ')
        {
            List<Role> pers = Features(role, gen);
            if (pers.Count > 0)
                return Engine.Rand.Rnd<Role>( pers );
            return null;
        }
        /// <summary>
        /// Rejects null and any role whose unique_name is already present, returning null in both
        /// cases so callers can tell nothing was added. unique_name comes from root_id, so two
        /// versions of one root collide.
        /// </summary>
        public virtual Role AddFeature(Role p)
        {
            if (p == null) return null;

            //check whether a character already exists on the board
            if (UniqueName(p.unique_name) != null)
            { return null; }
            features.Add(p);
            return p;
        }
        public void CreateProps(Element par, bool nonew = true)
        {
            if (par == null) return;
            CreateProps(par.Matrix("props"), par, nonew);
        }
        public void CreateProps(TypeElement typ, Element par = null, bool nonew = true)
        {
            CreateProps(typ.Matrix("prop"), par, nonew);
        }
        /// <summary>
        /// Each row needs at least two entries: the kind wanted, then the type to create. With
        /// nonew, a kind already present is skipped. If the created role is not of that kind, a
        /// second role of the kind is made with the first passed as its parent element, and only
        /// that one is added.
        /// </summary>
        public virtual void CreateProps(List<List<string>> mx, Element par = null, bool nonew = true)
        {
            foreach (List<string> attribs in mx)
            {
                if (nonew && Feature(attribs[0]) != null) continue;
                Role n = Adventure.MainStory.NewRole(attribs[1], par);
                if (n != null)
                {
                    if (!n.IsType(attribs[0])) n = Adventure.MainStory.NewRole(attribs[0], n);
                    AddFeature(n);
                }
            }
        }

        /// <summary>
        /// Walks the past chain and returns the nearest earlier Plot of type obj, never this one.
        /// Returns null when the chain ends first.
        /// </summary>
        public obj FindPast<obj>() where obj : Plot
        {
            if (past != null)
            {
                if (past is obj) return past as obj;
                return past.FindPast<obj>();
            }
            return null;
        }
        /// <summary>
        /// Disconnects every feature before the plot itself.
        /// </summary>
        public override PermanentElement Disconnect(bool reroot = false)
        {
            foreach (Role x in features)
                x.Disconnect(reroot);
            return base.Disconnect(reroot);
        }

        /// <summary>
        /// Builds a sentence from the pattern over the plot's features.
        /// </summary>
        public Sentence Reveal(string pattern, Role abt = null, Predicate<IRole> exclude = null, Sentence.Verify ver = null)
        {
            return new Sentence(pattern, features, abt, exclude, ver);
        }
        public static List<System.Type> register = new List<System.Type>();

#region Relation Graph
        /// <summary>
        /// Defines a fact in the graph.
        /// </summary>
        public virtual void Relate(object a, object b, object r) { }
        /// <summary>
        /// Remove the fact from a knowledgebase on the reality graph.
        /// </summary>
        public virtual void Unrelate(object a, object b, object r) { }
        /// <summary>
        /// Returns the results to a ground fact.
        /// </summary>
        public virtual PrologSolution Related(object a, object b, object r) { return null; }
        /// <summary>
        /// Returns a list of all relation objects available.
        /// </summary>
        public virtual List<object> AllRelations(Predicate<object> filter = null) { return null; }
        /// <summary>
        /// Returns a list of all objects available. That can be used in Ground Facts.
        /// </summary>
        public virtual List<object> AllObjects(Predicate<object> filter = null)
        {
            // The HashSet drops duplicate features, and the result does not keep feature order.
            // The filter keeps items for which it returns true.
            HashSet<object> o = new HashSet<object>(Engine.ListExtensions.ToEnumerable<Role, object>(features));
            if (filter != null) o.RemoveWhere(delegate (object o2) { return !filter(o2); });
            return new List<object>(o);
        }
        /// <summary>
        /// Return the results to a query about facts given that a reality is specified.
        /// 
        /// Note: These descriptions are based on predicate logic rules. Only the free variable(s) in the 
        /// closed fact can be solved for. Free variables are variable(s) that are not in scope 
        /// of the objects on either side of the predicate.
        /// </summary>
        public virtual PrologSolution SolveA(object b, object r, Predicate<object> cnd = null) { return new PrologSolution(); }
        /// <summary>
        /// Returns the results to a query about facts given that a reality is specified.
        /// 
        /// Note: These descriptions are based on predicate logic rules. Only the free variable(s) in the 
        /// closed fact can be solved for. Free variables are variable(s) that are not in scope 
        /// of the objects on either side of the predicate.
        /// </summary>
        public virtual PrologSolution SolveB(object a, object r, Predicate<object> cnd = null) { return new PrologSolution(); }
        /// <summary>
        /// Returns the results to a query about facts given that a reality is specified.
        /// 
        /// Note: These descriptions are based on predicate logic rules. Only the free variable(s) in the 
        /// closed fact can be solved for. Free variables are variable(s) that are not in scope 
        /// of the objects on either side of the predicate.
        /// </summary>
        public virtual PrologSolution SolveR(object a, object b, Predicate<object> cnd = null) { return new PrologSolution(); }
#endregion
    }
}
