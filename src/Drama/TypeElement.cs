/*
 * Keeps a global registry of named types, each a Prolog element whose "kinds" detail lists its own
 * name and the names of kinds merged into it. NewType builds a type on an optional parent,
 * registers it by name, and merges further kinds through AddKinds and AddKind, which also inherit
 * those kinds' details. NewInstance builds an element from a type by trying its own factory and
 * then ancestor factories, stamps the type data onto the result, and passes it through the first
 * verifier it finds. A type must be registered before it is named as a parent, used by the string
 * constructor, or given hooks through the static SetFactory or SetVerifier.
 */
using System.Collections.Generic;
using System;
using Engine;
using System.Linq;

namespace Drama
{
    // this implements the type engine.

    internal class TypeElement : PrologElement, ICondition, IMeta
    {
        public TypeElement() : base() { }
        /// <summary>
        /// Passes the parent type to the base constructor; kind later reads it back from the base
        /// past member.
        /// </summary>
        public TypeElement(TypeElement kind) : base(kind, true) { }
        /// <summary>
        /// Looks the parent up by name in Types; an unregistered name makes the dictionary indexer
        /// throw KeyNotFoundException.
        /// </summary>
        public TypeElement(string kind) : this(Types[kind]) { }

        // -- element 
        private Element past   => null;
        /// <summary>
        /// Reads the base class's past, not the private past above, which yields null; a type built
        /// without a parent has a null kind, and that ends the parent walk in ElementDetail.
        /// </summary>
        public  TypeElement kind => base.past as TypeElement;
        public TypeElement root    => base.root as TypeElement;
        /// <summary>
        /// A type whose name contains '&amp;', such as "a&amp;b", counts as compound; NewType skips
        /// defining bookkeeping for these, and CompoundFilter sorts on the same test.
        /// </summary>
        public bool compound => type.Contains('&');

        // -- ICondition 
        public bool Match(object t)
        {
            // Input that does not convert to an element never matches; otherwise the element
            // matches when it is of this type by name.
            var m = t.AsElement();
            return m != null ? m.IsType(this.type) : false;
        }

        // -- types
        public static Dictionary<string, TypeElement> Types = new Dictionary<string, TypeElement>();

        /// <summary>
        /// Hooks supplied per type: a Detailer answers a detail name for an element, a Factory
        /// builds an instance from parameters, and a Verifier checks or replaces a new instance,
        /// returning the element to keep.
        /// </summary>
        public delegate string Detailer(TypeElement t, Element e, string d);
        public delegate Element Factory(TypeElement type, Element parms);
        public delegate Element Verifier(TypeElement type, Element parms, Element instance);
        /// <summary>
        /// Tried first by NewInstance; when it is null or returns null, ancestor factories are
        /// tried.
        /// </summary>
        public Factory factory;
        public Verifier verifier;
        /// <summary>
        /// Named detailers keyed by detail name; created on the first AddDetailer call and
        /// consulted before the general detailer.
        /// </summary>
        Dictionary<string, Detailer> detailers = null;
        Detailer detailer = null;

        // -- related
        // find all types related to a and b where b is the type
        public override PrologSolution Related(IReality rea, object a, object b)
        {
            if (rea != null)
            {
                // Asks the reality for all relations between a and b, then keeps only the first
                // relation whose R is an element of this type.
                PrologSolution sol = rea.SolveR(a, b, null);
                if (sol != null)
                {
                    foreach (PrologSolution.Relation r in sol.AsList)
                    {
                        var e = r.R as Element;
                        if (e != null && e.IsType(this.type))
                            return new PrologSolution(rea, r.A, r.B, r.R);
                    }
                }
            }
            // An empty solution covers a null reality, no relations, or no relation of this type.
            return new PrologSolution();
        }

        // -- instances

        // overrideable to verify a new instance
        protected virtual Element VerifyInstance(Element parms, Element inst)
        {
            // The type's own verifier wins; otherwise the first kind in stored order with a
            // registered verifier is used, still receiving this type as its first argument. With
            // no verifier anywhere the instance passes through unchanged.
            if (verifier != null)
                return verifier(this, parms, inst);
            if (kinds != null) // get next verifier
                foreach (var kn in kinds)
                {
                    var k2t = KindToType(kn);
                    if (k2t != null && k2t.verifier != null)
                        return k2t.verifier(this, parms, inst);
                }
            return inst;
        }

        // creates an instance from a set of prototype types
        public static Element NewInstance<obj>(List<obj> cand, Element parms = null) where obj : TypeElement
        {
            // Abstract prototypes are skipped and one remaining prototype is picked at random with
            // the shared generator, so an empty list, or one holding only abstract types, yields
            // null.
            var uses = new List<obj>();
            foreach (var t in cand)
                if (!t.DetailBool("abstract"))
                    uses.Add(t);
            var pro = Rand.RndSafe(uses);
            if (pro != null)
                return pro.NewInstance(parms);
            return null;
        }

        public static Element NewInstance<obj>(string script, List<obj> cand, Element parms = null) where obj : TypeElement
        {
            // Narrows the candidates with Collect, using the script against the "kinds" detail,
            // before the random pick.
            return NewInstance(Collect(script, cand, "kinds"), parms);
        }

        public static Element NewInstance<obj>(string script, Dictionary<string, obj> cand, Element parms = null) where obj : TypeElement
        {
            return NewInstance(script, new List<obj>(cand.Values), parms);
        }

        public static Element NewInstance(string script, Element parms = null)
        {
            // Searches every registered type.
            return NewInstance<TypeElement>(script, Types, parms);
        }

        public virtual Element NewInstance(Element parms = null, bool deep = false)
        {
            // create new instance 
            Element g = null;
            // The type's own factory result is used first.
            if (factory != null)
                g = factory(this, parms);

            // got an instance from the base
            var bas = factory != null;

            // no instance? try ancestors
            if (g == null && kinds != null)
            {
                // Ancestor factories are tried from the end of kinds backwards, and the first
                // non-null result is kept; for kinds ["animal","dog"] the dog factory runs before
                // the animal one. Each factory receives this type, not the ancestor.
                var ks = new List<string>(kinds);
                ks.Reverse();
                foreach (var kn in ks)
                {
                    var k2t = KindToType(kn);
                    if (k2t != null && k2t.factory != null)
                    {
                        // Finding any factory sets bas even if it returns null, which blocks the
                        // plain PermanentElement fallback below, so the call then returns null.
                        bas = true;
                        g = k2t.factory(this, parms);
                        if (g != null)
                            break;
                    }
                }
            }

            // bas says base was used, so we do not need to create an instance for the base
            // that means the base will be for purely for inheritance
            if (g == null && !bas)
                g = new PermanentElement();

            // if instance was created, cache the type
            if (g != null)
            {
                // Copies the type name and kinds onto the instance, merges kinds into its "all
                // kinds" detail, and records for each kind the type that defines it, e.g. the
                // detail "animal" set to DefiningType("animal").
                g.SetDetail("type", Detail("type"), '*');
                g.SetDetail("kinds", Detail("kinds"), '*');
                g.UnionDetail("all kinds", Detail("kinds"));
                g.element_type = this;
                foreach (var k in kinds)
                    g.SetDetail(k, DefiningType(k), '*');
                // The verifier may replace the instance or return null, and its result is what
                // callers get.
                return VerifyInstance(parms, g);
            }
            return null;
        }

        // -- operations

        public virtual TypeElement KindToType(string kind)
        {
            // Virtual so a subclass can resolve kind names elsewhere; the base looks only in the
            // global Types registry and returns null for unknown names.
            if (Types.TryGetValue(kind, out var b))
                return b;
            return null;
        }

        public TypeElement AddKind(TypeElement kind, char flag = ' ')
        {
            // Merges the other type's kinds into a copy of this list, and each new name first
            // pulls in that registered type's details. With flag '*' the details are inherited but
            // the name is not added to kinds. Names already present are skipped, so repeated
            // merges add nothing.
            if (kind.kinds != null)
            {
                var ks = new List<string>(this.kinds);
                foreach (var k in kind.kinds)
                    if (!ks.Contains(k))
                    {
                        var k2t = KindToType(k);
                        if (k2t != null)
                            this.InheritDetails(k2t);
                        if (flag != '*')
                            ks.Add(k);
                    }
                this.SetDetailList("kinds", ks);
            }
            return this;
        }

        // add kind extends types to also be other kind types.
        public virtual TypeElement AddKinds(string kinds, char flag = ' ')
        {
            // Flag '-' merges the raw comma string into kinds without inheriting details. Other
            // flags go name by name, skip unregistered or already listed names, and merge each
            // found type's whole kinds list through AddKind.
            if (flag == '-')
                // union add
                this.UnionDetail("kinds", kinds);
            else
                // single add
                foreach (var k in kinds.Split(new char[] { ',' }))
                    if (!this.kinds.Contains(k))
                    {
                        var k2t = KindToType(k);
                        if (k2t != null)
                            AddKind(k2t, flag);
                    }
            return this;
        }

        public bool IsKind(string kind)
        {
            // True for the type's own name or any name stored in its kinds detail.
            if (kind == type)
                return true;

            return this.IsDetail("kinds", kind);
        }

        public bool IsAnyKind(string kinds, char sep = ',')
        {
            // Splits on sep and returns true at the first name found; IsAlsoKind checks only the
            // kinds list, not the type name as IsKind does.
            foreach (var k in new StringList(kinds, sep).list)
                if (IsAlsoKind(k))
                    return true;
            return false;
        }

        public bool IsAlsoKind(string type)
        {
            return kinds.Contains(type);
        }

        public bool IsAnyDetail(string det, string vals)
        {
            // True when the detail holds any one of the comma-separated values.
            foreach (var kk in new StringList(vals, ',').list)
                if (this.IsDetail(det, kk))
                    return true;
            return false;
        }

        public TypeElement Abstract()
        {
            // Abstract types are skipped by the static NewInstance and sorted out by
            // AbstractFilter.
            this.SetDetailBool("abstract", true, '*');
            return this;
        }

        public TypeElement Defining()
        {
            // Marks this type as defining and records it under "defining X", where X is the
            // parent's type name or, with no parent, its own; DefiningType later reads these
            // entries.
            Export("A " + type + " is defining.");
            SetDetail("defining", type);
            if (kind == null)
                SetDetail("defining " + type, type);
            else
                SetDetail("defining " + kind.type, type);

            return this;
        }

        public string DefiningType(string def)
        {
            // Returns the text before the first comma of the "defining def" detail, or this type's
            // own name when no such detail exists.
            var dt = Detail("defining " + def);
            if (dt != null)
                return dt.LeftOf(',');
            return type;
        }

        public override string ToString()
        {
            // The type name followed by its kinds detail in brackets and a trailing space.
            return type + " [" + Detail("kinds") + "] ";
        }


        public override string ToString(string op, char mode = ' ')
        {
            // A null op falls back to "word".
            return Global.Lexicon.Word(this, op ?? "word");
        }

        public static typ NewType<typ, typ2>(Dictionary<string, typ2> types, string type, string kindlist = null) where typ2 : TypeElement where typ : TypeElement
        {
            typ n;
            // The first name in kindlist is the parent passed to the constructor and must already
            // be in types; typ needs a public constructor matching the call. NewType("wolf",
            // "beast,hunter") builds on Types["beast"], lists "wolf" in kinds, then merges
            // "hunter" through AddKinds.
            var kinds = new StringList(kindlist, ',').list;
            if (kinds.Count == 0)
                n = (typ)Activator.CreateInstance(typeof(typ));
            else
                n = (typ)Activator.CreateInstance(typeof(typ), types[kinds[0]]); // This object will be cast to T.
            n.AddDetail("kinds", type);
            n.SetDetail("type", type, '*');
            n.SetDetail("name", type, '*');
            // Dictionary.Add throws ArgumentException if the name is already registered.
            types.Add(type, n as typ2);

            if (!n.compound)
            {
                // For a non-compound type with a non-empty "defining" detail, records this type as
                // the defining type for the last entry of that list.
                var deftype = n.DetailAsStrings("defining");
                if (deftype != null && deftype.Count > 0)
                    n.SetDetail("defining " + deftype.Last(), n.type);
            }

            // Starts at index 1 because index 0 was used as the constructor parent.
            for (int k = 1; k < kinds.Count; k++)
            {
                n.AddKinds(kinds[k], ' ');
            }
            return n;
        }

        public static typ NewType<typ>(Dictionary<string, typ> types, string type, string kindlist = null) where typ : TypeElement
        {
            return NewType<typ, typ>(types, type, kindlist);
        }

        public static typ NewType<typ>(string type, string kindlist = null) where typ : TypeElement
        {
            return NewType<typ, TypeElement>(Types, type, kindlist);
        }

        public static TypeElement NewType(string type, string kind = null)
        {
            return NewType<TypeElement>(type, kind);
        }

        public TypeElement SetFactory(Factory fac)
        {
            // Returns this so registration calls can be chained.
            this.factory = fac;
            return this;
        }

        public TypeElement SetVerifier(Verifier fac)
        {
            this.verifier = fac;
            return this;
        }

        public static TypeElement SetFactory(string typ, Factory fac)
        {
            // The type must already be registered, or the indexer throws.
            return Types[typ].SetFactory(fac);
        }

        public static TypeElement SetVerifier(string typ, Verifier fac)
        {
            return Types[typ].SetVerifier(fac);
        }

        // this typically operates on a prototype instance, so not of use in newinstance factory
        public Element AddKindToElement(Element to, Element parm = null)
        {
            // Runs only when this type has a verifier and the element does not already list it in
            // kinds, so a second call leaves the element unchanged. A null verifier result returns
            // the element untouched; a non-null result gets this type appended to its kinds.
            if (verifier != null && !to.IsDetailAny("kinds", type))
            {
                var el = verifier(this, parm, to);
                if (el != null)
                {
                    el.AddDetail("kinds", type);
                    return el;
                }
            }
            return to;
        }

        // -- collections of instances of types


        public static List<TypeElement> CollectTypes(string c)
        {
            // Applies Collect with the "kinds" detail to a snapshot of all registered types.
            return Collect<TypeElement>(c, new List<TypeElement>(Types.Values), "kinds");
        }

        // return filter of types where abstract meets criteria
        public static List<obj> AbstractFilter<obj>(List<obj> src, bool abs = false) where obj : TypeElement
        {
            // A null list gives null; otherwise a new list of the types whose abstract flag equals
            // abs, so the default keeps concrete types.
            if (src == null)
                return null;
            var filtered = new List<obj>();
            foreach (var t in src)
                if (t.DetailBool("abstract") == abs)
                    filtered.Add(t);
            return filtered;
        }

        // return filter of types where compound meets criteria
        public static List<obj> CompoundFilter<obj>(List<obj> src, bool compound = false) where obj : TypeElement
        {
            // Same shape as AbstractFilter, testing for '&' in the type name; the default keeps
            // simple types.
            if (src == null)
                return null;
            var filtered = new List<obj>();
            foreach (var t in src)
                if (t.type.Contains('&') == compound)
                    filtered.Add(t);
            return filtered;
        }

        // -- detailer

        // set delegate for given element when derive type from reality (options, queries)
        public TypeElement SetDetailer(Detailer det)
        {
            // The general detailer answers any detail name not claimed by a named detailer.
            detailer = det;
            return this;
        }

        // add detailer for sub-types
        public TypeElement AddDetailer(string nam, Detailer det)
        {
            if (detailers == null)
                detailers = new Dictionary<string, Detailer>();
            // Adding the same name twice throws ArgumentException from Dictionary.Add.
            detailers.Add(nam, det);
            return this;
        }

        // get element-specific detail
        public virtual string ElementDetail(Element e, string det)
        {
            // Lookup order: a named detailer for det, then the general detailer, then the parent
            // type's ElementDetail, recursing up the parent chain; null when the chain ends
            // without an answer. A general detailer ends the walk even when it returns null.
            if (detailers != null && detailers.ContainsKey(det))
                return detailers[det](this, e, det);
            if (detailer != null)
                return detailer(this, e, det);
            else if (kind != null) // we'll inherite it if we can
                return kind.ElementDetail(e, det);
            return null;
        }

        /// <summary>
        /// The body is empty, so calls such as the one in Defining change no state.
        /// </summary>
        public static void Export(string s)
        {
        }

        public static void ExportDetail(string s)
        {
        }

        public static void ExportPattern(string s)
        {
        }

    }
}
