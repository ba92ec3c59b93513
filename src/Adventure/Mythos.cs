/*
 * Keeps every type created through NewType or NewEvidenceType in AllKinds and wraps TypeElement
 * lookups, instantiation and filtering around that registry. NewType stamps each type with its
 * roletype and, unless suppressed, a public role. CompoundTypeElement builds or reuses a combined
 * type named from two others. Roles narrows a lookup by dropping abstract, compound and explicit
 * types unless each kind is asked for.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Engine;
using Drama;

namespace Adventure
{
    internal static class Mythos
    {
        public static List<TypeElement> AllKinds = new List<TypeElement>();

        public static List<TypeElement> TypeOr(string det, string val)
        {
            return Drama.Element.SelectOr<TypeElement>(det, val, Engine.ListExtensions.ToEnumerable<TypeElement, Element>(AllKinds));
        }

        public static List<TypeElement> Type(string scr)
        {
			return Drama.Element.Collect<TypeElement>(scr, AllKinds, "kinds");
        }

        public static PermanentElement NewElement(string scr, Element par = null)
        {
            return TypeElement.NewInstance(scr, TypeElement.Types, par) as PermanentElement;
        }

        public static TheatrePlot NewStory(string scr, Element par = null)
        {
            return TypeElement.NewInstance(scr, par) as TheatrePlot;
        }

        public static Role NewRole(string scr, Element par = null)
        {
            return TypeElement.NewInstance(Mythos.Roles(scr), par) as Role;
        }

        public static Location NewLocation(string scr, Element par = null)
        {
            return TypeElement.NewInstance(scr, par) as Location;
        }

        public static TypeRole NewType(string type, string kind = null, bool nopub = false)
        {
            var type0 = TypeElement.NewType<TypeRole>(type, kind);
			
			// Registering the type here is what makes it visible to TypeOr and Type.
			AllKinds.Add(type0);

            type0.SetDetail("roletype", type, '*', false);

            if (!nopub)
            {
                type0.SetDetail("public role",
                    type0.DetailBool("hidden") ? type0.kind.Detail("public role") : type0.type, ' ', false);
            }

            if (kind != null && !type0.compound)
            {
                // A type "prop" with kind "role" exports the sentence "A prop is role.".
                TypeElement.Export("A " + type + " is " + kind + ".");
            }

            return type0;
        }

        public static TypeElement CompoundTypeElement(string t1, string t2)
        {
            var t2e = TypeElement.Types[t2];

            // If t2 already is a t1, it is returned as is and no compound type is made.
            if (t2e.IsType(t1))
                return t2e;

            // Compound names join both type names, so "guard" and "spy" give "guard&spy". A second
            // request for the same pair returns the cached entry.
            string comt = t1 + "&" + t2;

            if (TypeElement.Types.ContainsKey(comt))
            {
                return TypeElement.Types[comt];
            }

            TypeRole result = NewType(comt, t1);

            var nm = result.kind.Detail("public role");
            // The public role comes from the new type's kind, falling back to t2's public role
            // unless t2 is hidden.
            if (nm == null && !t2e.DetailBool("hidden"))
            {
                nm = t2e.Detail("public role");
            }

            result.AddKinds(t2);

            result.SetDetail("roletype", t1, '*', false);
            if (nm != null)
            {
                result.SetDetail("public role", nm, '*', false);
            }

            // Each inherited kind gets a "defining" detail that names the type which supplied it.
            // The kind's own kinds are visited first, so they win over t2 for any kind both share.
            foreach (string dd in result.kind.kinds)
            {
                if (result.Detail("defining " + dd) == null)
                {
                    result.SetDetail("defining " + dd, t1, ' ', false);
                }
            }

            foreach (string dd in t2e.kinds)
            {
                if (result.Detail("defining " + dd) == null)
                {
                    result.SetDetail("defining " + dd, t2, ' ', false);
                }
            }

            return result;
        }

        public static TypeElement Story(string s)
        {
            return TypeElement.Types[s];
        }

        public static List<TypeElement> Stories(string s, bool abstr = false)
        {
            List<TypeElement> res = TypeElement.CollectTypes(s);

            if (!abstr)
                res = TypeElement.AbstractFilter(res, false);

            return res;
        }

		public static List<TypeElement> RolesPlain(string s)
		{
			// Keeps explicit roles but still drops abstract and compound ones.
			return Mythos.Roles(s, false, false, true);
		}
		
        public static List < TypeElement > Roles(string s, bool abstr = false, bool comp = false, bool expl = false)
        {
			List<TypeElement> res = TypeElement.CollectTypes(s);

			if (!abstr)
				res = TypeElement.AbstractFilter(res, false);

			if (!comp)
				res = TypeElement.CompoundFilter(res, false);

			if (!expl)
                res = ExplicitFilter(s, res);

            return res;
        }

        public static List<TypeElement> ExplicitFilter(string s, List<TypeElement> rl)
        {
            // Works on a copy, so the caller's list is left untouched.
            var res = new List<TypeElement>(rl);

            // Exclude roles marked (explicit) - 
            // These roles need to be declared explicitly: "kinds: *watchman"

            var flg = Paragraph.MakeFlags(s);
            // A role marked explicit survives only when its type name is among the flags parsed
            // from s.
            res.RemoveAll(r => r.DetailBool("explicit") && !flg.Contains(r.type));

            return res;
        }

        public static TypeElement NewEvidenceType(string type, string kind = null)
        {
            var res = TypeElement.NewType(type, kind);

            AllKinds.Add(res);
            return res;
        }

		public static List<List<string>> StoryMatrix(Plot from, TypeElement to)
		{
			return to.Matrix("kinds", from, true);
		}
    }
}
