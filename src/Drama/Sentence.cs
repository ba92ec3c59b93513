/*
 * Builds sentences as ordered lists of fields, where each field is literal text, a word for the
 * grammar to process, a set of roles, a role count or a hidden role set. A sentence is either
 * parsed from a bracket-marked template against a role collection or assembled by appending
 * fields. Render concatenates each field's output through an optional Grammar. Sentence-level
 * flags and per-field flag lists are merged into one union that the flag tests and the Collect
 * queries read. Static string helpers, a random-pick StringList and fixed name pools support the
 * parsing.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using Engine;

//  Sentence
//  -- A parsable phrase or sentence that can be constructed semi-dynamically.

namespace Drama
{
    internal class Sentence : IFact
    {

        /// <summary>
        /// Called by the parsing constructor on the fully built sentence; returning false makes the
        /// sentence invalid.
        /// </summary>
        public delegate bool Verify(Sentence sen);

        /// <summary>
        /// Roles the sentence is about; taken from the first actor field when not given explicitly,
        /// and compared by SameSubject.
        /// </summary>
        public List<Role> subject;

        public string pattern;
        public string template;

        /// <summary>
        /// Either sentence's break flags force a break in BreakBefore and BreakAfter, whatever the
        /// subjects are.
        /// </summary>
        public bool break_before;
        public bool break_after;
        public bool reset_before;

        /// <summary>
        /// Only written through Known, which never turns it back to false.
        /// </summary>
        private bool known;

        /// <summary>
        /// Sentence-level flags; during parsing it also holds pending flags, and the next actor
        /// field receives this same list instance.
        /// </summary>
        List<string> _flags = new List<string>();
        /// <summary>
        /// Union of field flags and sentence-level flags, used by the flag tests.
        /// </summary>
        List<string> _all_flags = new List<string>();
        /// <summary>
        /// Flags that came from fields only, so ClearFlag can tell them from sentence-level flags.
        /// </summary>
        List<string> _all_field_flags = new List<string>();
        List<Field> fields = new List<Field>();

        /// <summary>
        /// Word goes through Grammar.ProcessWord, String is literal, List names its roles,
        /// ListCount prints how many roles it holds, and ListHidden prints nothing but still holds
        /// roles for Collect.
        /// </summary>
        enum FieldType { Word, List, ListCount, ListHidden, String };

        /// <summary>
        /// One piece of a sentence; only List-type fields use mode and the detail stored in word.
        /// </summary>
        class Field
        {
            public FieldType type;
            public List<Role> actors;
            public List<string> flags;
            public string word = null;
            public char mode = ' ';

            /// <summary>
            /// Copies the flag and actor lists so that edits to a cloned sentence leave the source
            /// unchanged.
            /// </summary>
            public Field(Field src)
            {
                mode = src.mode;
                type = src.type;
                flags = src.flags == null ? null : new List<string>(src.flags);
                actors = src.actors == null ? null : new List<Role>(src.actors);
                word = src.word;
            }

            /// <summary>
            /// Detail, when present, makes rendering go through DetailList rather than plain names.
            /// </summary>
            public Field(List<Role> act, string detail, char m = ' ', List<string> f = null)
            {
                mode = m;
                type = FieldType.List;
                flags = f;
                actors = act;
                word = detail;
            }

            public Field(List<Role> act, char m = ' ', List<string> f = null)
            {
                mode = m;
                type = FieldType.List;
                flags = f;
                actors = act;
            }

            public Field(string str, FieldType ft = FieldType.String)
            {
                this.word = str;
                this.type = ft;
            }

            /// <summary>
            /// With no Grammar, list fields fall back to ToListingOp using "long name" as the
            /// detail; subj tells SetPronoun whether the single named role is the subject.
            /// </summary>
            public string Render(Grammar ctx, bool subj)
            {
                switch (type)
                {
                    case FieldType.Word: return ctx == null ? word : ctx.ProcessWord(word);
                    case FieldType.String: return word;
                    case FieldType.ListCount: return actors.Count.ToString();
                    case FieldType.ListHidden: return null;
                    default:
                        // A null ctx is the ToString path, so no pronoun state is touched.
                        if (ctx == null) return actors.ToListingOp(word ?? "long name", mode);

                        if (word != null) return ctx.DetailList(actors, word, mode);
                        if (actors.Count > 1) return ctx.ActorsList(actors, mode);

                        // Only one role remains here, so it is named and recorded as the current
                        // pronoun referent.
                        Role a = actors[0];
                        string nam = ctx.ActorName(a, mode);
                        ctx.SetPronoun(a, subj);
                        return nam;
                }
            }
        }

        /// <summary>
        /// Deep copy; a non-null nsubj replaces both the subject and the roles of the first field
        /// when that field has roles, which retargets the same sentence to another role.
        /// </summary>
        public Sentence(Sentence sent, Role nsubj = null)
        {
            this.pattern = sent.pattern;
            this.template = sent.template;
            this.break_before = sent.break_before;
            this.break_after = sent.break_after;
            this.reset_before = sent.reset_before;
            this.fields = new List<Field>();
            foreach (Field f in sent.fields) this.fields.Add(new Field(f));
            this._flags = new List<string>(sent._flags);
            this._all_flags = new List<string>(sent._all_flags);
            this._all_field_flags = new List<string>(sent._all_field_flags);
            if (nsubj != null) this.subject = new List<Role> { nsubj };
            else if (sent.subject != null) this.subject = new List<Role>(sent.subject);
            if (nsubj != null && this.fields.Count > 0 && this.fields[0].actors != null) this.fields[0].actors = new List<Role> { nsubj };
        }

        /// <summary>
        /// Literal sentence; the given flags become sentence-level and all-flags but not field
        /// flags, and there is no subject.
        /// </summary>
        public Sentence(string str, List<string> f = null)
        {
            if (f != null)
            {
                this._flags = new List<string>(f);
                _all_flags = new List<string>(f);
            }
            fields.Add(new Field(str));
        }

        /// <summary>
        /// The flags text is split on commas.
        /// </summary>
        public Sentence(string str, string flags) : this(str, new StringList(flags, ',').list)
        { }

        /// <summary>
        /// The single field gets a copy of the subject list and no flag list, so Collect skips it
        /// and reaches these roles only through the subject.
        /// </summary>
        public Sentence(IEnumerable<Role> subj)
        {
            subject = new List<Role>();
            subject.AddRange(subj);
            fields.Add(new Field(new List<Role>(subject), ' '));
        }

        public Sentence(Role subj) : this(new List<Role> { subj })
        {
        }

        /// <summary>
        /// Parses a template such as "[#2 guard] waits": text outside brackets is literal, and a
        /// bracket starts with optional prefixes in a fixed order, case mode (' ^ /), then ~, then
        /// type (% # $ &gt; @), followed by the name and an optional ".detail". If any field cannot
        /// be filled, every field is dropped and valid becomes false.
        /// </summary>
        public Sentence(
            string input,
            IEnumerable<Role> col,
            Role abt = null,
            Predicate<IRole> exclude = null,
            Verify ver = null
            )
        {
            bool valid = true;

            // ---- Parse Subjects ----

            input = RightOf(input, '@'); // Optionally ignore left-half

            // convert markers
            input = input.Replace("{", "[@").Replace("}", "]");

            // Parse trailing verb ellision
            bool elide = Mode(ref input, '/');

            // Roles of the previous actor field; FilterIt removes them from the next field so the
            // same role is not picked twice in a row.
            List<Role> lastsubj = null;
            // An explicit subject becomes field 0 followed by a space field, so a following
            // "{verb}" sits at index 2, where TestVerb looks.
            if (abt != null)
            {
                subject = new List<Role>();
                subject.Add(abt);
                fields.Add(new Field(new List<Role>(subject), ' '));
                if (!elide) fields.Add(new Field(" ", FieldType.String));
                lastsubj = new List<Role> { abt };
            }

            // ---- Parse Fields ----

            while (valid && input.Length > 0)
            {
                int pos = input.IndexOf('[');
                if (pos < 0)
                {
                    fields.Add(new Field(input));
                    input = string.Empty;
                }

                else
                {
                    if (pos > 0) fields.Add(new Field(input.Substring(0, pos), FieldType.String));

                    input = input.Substring(pos + 1);
                    int endp = input.IndexOf(']');
                    // An unclosed bracket takes the rest of the input as the field.
                    if (endp < 0) endp = input.Length;

                    string field = input.Substring(0, endp);
                    input = endp < input.Length ? input.Substring(endp + 1) : string.Empty;

                    char cs = Mode(ref field, new char[] { '\'', '^', '/' });
                    bool incl = !Mode(ref field, '~');
                    char type = Mode(ref field, new char[] { '%', '#', '$', '>', '@' });
                    // The '/' case mode marks a default field: its roles are hidden or its value
                    // becomes a flag rather than text.
                    bool def = (cs == '/');

                    int dot = field.IndexOf('.');
                    string detail = null;
                    if (dot >= 0)
                    {
                        detail = field.Substring(dot + 1);
                        field = field.Substring(0, dot);
                    }

                    if (type == '@')  // Field is a word replace by game reference.
                        fields.Add(new Field(field, FieldType.Word));

                    else if (type == '$') // Field is a randomly selected string from a delimited list
                    {
                        // One alternative of "a|b|c" is picked at random; an empty pick makes the
                        // whole sentence invalid.
                        string str = new StringList(field, '|').Get(false);
                        if (!string.IsNullOrEmpty(str))
                        {
                            if (def) _flags.Add(str);
                            else fields.Add(new Field(str, FieldType.String));
                        }
                        else valid = false;
                    }

                    else if (col != null)
                    {
                        int space = -1;
                        int count = 1;

                        if (type == '%' || type == '#')
                        {
                            space = field.IndexOf(' ');
                            if (space >= 0)
                            {
                                // "#2 guard" gives count 2 and name "guard"; a non-numeric prefix
                                // makes Convert.ToInt32 throw FormatException.
                                count = Convert.ToInt32(field.Substring(0, space));
                                field = field.Substring(space + 1);
                            }
                        }

                        // Alternatives written with '|' become the comma list passed to
                        // Element.Collect.
                        field = field.Replace('|', ',');
                        field = field.Replace("<", string.Empty);

                        // A leading '*' collects from a list holding only abt rather than col, and
                        // skips the previous-field filter.
                        bool join = Mode(ref field, '*');
                        // The ~ prefix turns off the previous-field filter; exclude is applied
                        // either way.
                        List<Role> act = FilterIt(Element.Collect<Role>(field, join ? new List<Role> { abt } : col, "kinds"), lastsubj, exclude, incl && !join);

                        if (act == null || act.Count == 0) valid = false;

                        else if (type == '>') // All
                            fields.Add(new Field(act, detail, cs, _flags) { type = def ? FieldType.ListHidden : FieldType.List });

                        else if (type == '%' || type == '#')
                        {
                            if (space >= 0)
                            {
                                // The '%' count is a percentage, so "%30 guard" passes 0.3 to
                                // RndFloat; '#' asks RndCount for that many roles.
                                if (type == '%') act = Rand.RndFloat(act, 0.01f * count);
                                else act = Rand.RndCount(act, count);
                                if (act.Count == 0) valid = false;
                                else fields.Add(new Field(act, detail, cs, _flags) { type = def ? FieldType.ListHidden : FieldType.List });
                            }
                            else if (def) _flags.Add(act.Count.ToString());
                            else fields.Add(new Field(act, detail, cs, _flags) { type = FieldType.ListCount });
                        }

                        else
                        {
                            // Without a type prefix one random role is kept, and the list is
                            // reused to hold only that role.
                            Role a = Rand.Rnd(act);
                            act.Clear();
                            act.Add(a);
                            fields.Add(new Field(act, detail, cs, _flags) { type = def ? FieldType.ListHidden : FieldType.List });
                        }

                        lastsubj = new List<Role>(act);

                        // the pending flags go to the next field that takes them
                        if (fields.Count > 0 && fields[fields.Count - 1].flags == _flags) _flags = new List<string>();

                        if (!valid) break;
                    }
                }
            }

            // ---- Completion ----

            if (valid)
            {
                // Without an explicit subject, the roles of the first field become the subject.
                if (subject == null && fields.Count > 0 && fields[0].actors != null) subject = new List<Role>(fields[0].actors);
                if (subject != null && elide) fields[0].type = FieldType.ListHidden;

                if (subject != null)
                {
                    // Field 0 is tagged "subject" so flag queries can find the subject field.
                    if (fields[0].flags == null) fields[0].flags = new List<string>();
                    fields[0].flags.Add("subject");
                }

                foreach (Field f in fields)
                {
                    if (f.flags != null)
                    {
                        foreach (string s in f.flags) if (!_all_field_flags.Contains(s)) _all_field_flags.Add(s);
                    }
                }

                // _all_flags is rebuilt from field flags, then sentence-level flags not already
                // present are appended.
                _all_flags = new List<string>(_all_field_flags);

                foreach (string s in _flags) if (!_all_flags.Contains(s)) _all_flags.Add(s);

                if (ver != null) valid = ver(this);
            }

            // Clearing the fields is what makes the valid property report false.
            if (!valid) fields.Clear();
        }

        /// <summary>
        /// Latch: once set true it stays true, because assigning false leaves the stored value.
        /// </summary>
        public bool Known { get { return known; } set { known = known || value; } }
        /// <summary>
        /// Without a predicate this is a text flag test on _all_flags; with one, some role tagged
        /// by those flags must satisfy it.
        /// </summary>
        public bool IsAnyFlags(string txt, Predicate<object> cnd = null)
        {
            if (cnd == null) return Paragraph.TestFlagsAny(_all_flags, txt);
            return Collect(txt, true).Any(c => cnd(c));
        }

        /// <summary>
        /// With a predicate, each flag from MakeFlags must have at least one collected role
        /// satisfying it, and the first flag without one returns false.
        /// </summary>
        public bool IsAllFlags(string txt, Predicate<object> cnd = null)
        {
            if (cnd == null) return Paragraph.TestFlagsAll(_all_flags, txt);
            foreach (string f in Paragraph.MakeFlags(txt))
                if (!Collect(f, true).Any(c => cnd(c))) return false;
            return true;
        }

        public bool IsAbout(Predicate<object> ver)
        {
            return Collect(null, true).Any(o => ver(o));
        }

        /// <summary>
        /// Roles are gathered from flagged fields and the subject, and filtered by flags when they
        /// are given.
        /// </summary>
        public IEnumerable<object> About(string flags = null)
        {
            List<Role> es = flags == null ? Collect(null, true) : Collect(flags, true);
            return es.ToEnumerable<Role, object>();
        }

        /// <summary>
        /// The properties below return copies, so callers cannot change the internal flag lists
        /// through them.
        /// </summary>
        public bool valid { get { return fields.Count > 0; } }
        public List<string> flags { get { return new List<string>(_flags); } }
        public List<string> all_flags { get { return new List<string>(_all_flags); } }

        public List<string> all_field_flags { get { return new List<string>(_all_field_flags); } }

        public bool Flag(string flag)
        {
            return _flags.Contains(flag);
        }

        /// <summary>
        /// True only for flags that come from a field, not from the sentence level.
        /// </summary>
        public bool FieldFlag(string flag)
        {
            return _all_flags.Contains(flag) && !Flag(flag);
        }

        public Sentence SetFlag(string flag)
        {
            if (!_flags.Contains(flag)) _flags.Add(flag);
            if (!_all_flags.Contains(flag)) _all_flags.Add(flag);
            return this;
        }

        /// <summary>
        /// A field-derived flag is removed from fields and _all_flags only when flds is set;
        /// otherwise it stays in _all_flags while the sentence-level copy goes.
        /// </summary>
        public Sentence ClearFlag(string flag, bool flds = true)
        {
            _flags.Remove(flag);
            if (_all_field_flags.Contains(flag))
            {
                if (flds)
                {
                    foreach (Field f in fields) f.flags?.Remove(flag);
                    _all_flags.Remove(flag);
                }
            }
            else
            {
                _all_flags.Remove(flag);
            }
            return this;
        }

        public Sentence AddString(string str)
        {
            fields.Add(new Field(str, FieldType.String));
            return this;
        }

        public Sentence AddField(IEnumerable<Role> l, char m = ' ', List<string> f = null, bool hide = false)
        {
            fields.Add(new Field(l.ToList(), m, f));
            return this;
        }

        public Sentence AddField(Role l, char m = ' ', List<string> f = null, bool hide = false)
        {
            fields.Add(new Field(new List<Role> { l }, m, f));
            return this;
        }

        /// <summary>
        /// A break is needed when either sentence asks for one or when the subjects differ.
        /// </summary>
        public bool BreakBefore(Sentence s)
        {
            if (break_after || s.break_before) return true;
            if (!SameSubject(s)) return true;
            return false;
        }

        public bool BreakAfter(Sentence s)
        {
            if (break_before || s.break_after) return true;
            if (!SameSubject(s)) return true;
            return false;
        }

        /// <summary>
        /// Compares subjects as multisets: {A,B} matches {B,A}, but for {A,A} against {A,B} both
        /// removals hit A and leave B, so they differ.
        /// </summary>
        public bool SameSubject(Sentence b)
        {
            if (subject == null) return b.subject == null;
            if (b.subject == null) return false;
            if (subject.Count != b.subject.Count) return false;
            List<Role> o = new List<Role>(b.subject);
            foreach (Role t in subject) o.Remove(t);
            return o.Count == 0;
        }

        /// <summary>
        /// With subj false the first field, normally the subject, is skipped; a field renders its
        /// part as subject only when it is field 0.
        /// </summary>
        public string Render(Grammar ctx, bool subj = true)
        {
            string o = string.Empty;
            foreach (Field f in fields)
            {
                if (!subj && f == fields[0]) continue;
                string s = f.Render(ctx, f == fields[0]);
                // Hidden fields return null and add nothing.
                if (s != null) o += s;
            }
            return o;
        }

        public override string ToString()
        {
            return Render(null, true);
        }

        public bool IsSubject(string nam)
        {
            if (subject != null)
            {
                foreach (Role r in subject) if (r.unique_name == nam) return true;
            }
            return false;
        }

        /// <summary>
        /// Relies on the layout of subject, space, verb that the parsing constructor builds when
        /// given an explicit subject.
        /// </summary>
        public bool TestVerb(string verb)
        {
            return fields.Count > 2 && fields[2].type == FieldType.Word && fields[2].word == verb;
        }

        /// <summary>
        /// Any role list in which el.ContainedName reports a match is narrowed to el alone, in the
        /// subject (when subj is set) and in every field.
        /// </summary>
        public void SingleOut(Role el, bool subj = true)
        {
            if (subj && subject != null && el.ContainedName(subject)) subject = new List<Role> { el };
            foreach (Field f in fields)
            {
                if (f.actors != null && el.ContainedName(f.actors)) f.actors = new List<Role> { el };
            }
        }

        /// <summary>
        /// Gathers the flags of each flagged field whose roles include act, and the sentence-level
        /// flags when act is in the subject; a non-null flag limits this to fields and subject
        /// carrying that flag.
        /// </summary>
        public List<string> CollectFlags(Role act, string flag = null, bool subj = true)
        {
            List<string> o = new List<string>();
            foreach (Field f in fields)
            {
                if (f.actors != null && f.flags != null)
                {
                    if (flag == null || f.flags.Contains(flag))
                        foreach (Role a in f.actors) if (a == act)
                            {
                                foreach (string s in f.flags) o.SetAdd(s);
                                break;
                            }
                }
            }
            if (subj && subject != null && (flag == null || _flags.Contains(flag))) foreach (Role a in subject) if (a == act)
                    {
                        foreach (string s in _flags) o.SetAdd(s);
                        break;
                    }
            return o;
        }

        public List<Role> Collect(bool subj)
        {
            return Collect(null, subj);
        }

        /// <summary>
        /// Fields without a flag list are skipped entirely, so roles added through AddField with no
        /// flags come back only when they are also the subject.
        /// </summary>
        public List<Role> Collect(string flag = null, bool subj = true)
        {
            List<Role> l = new List<Role>();
            foreach (Field f in fields)
            {
                if (f.actors != null && f.flags != null)
                {
                    if (flag == null || f.flags.Contains(flag))
                        foreach (Role a in f.actors) l.SetAdd(a);
                }
            }
            if (subj && subject != null)
            {
                if (flag == null || _flags.Contains(flag))
                    foreach (Role a in subject) l.SetAdd(a);
            }
            return l;
        }

        //  Support Methods

        private List<Role> FilterIt(List<Role> cnd, List<Role> they, Predicate<IRole> exclude, bool noit)
        {
            if (cnd == null) return null;
            if (noit && they != null) cnd.RemoveAll(they.Contains);
            if (exclude != null) cnd.RemoveAll(r => exclude(r));
            return cnd;
        }

        /// <summary>
        /// Strips a single leading marker and reports whether it was there.
        /// </summary>
        public static bool Mode(ref string str, char t)
        {
            if (str.Length > 0 && str[0] == t)
            {
                str = str.Substring(1);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the stripped marker, or a space when the string does not start with one of the
        /// markers.
        /// </summary>
        public static char Mode(ref string str, char[] t)
        {
            if (str.Length > 0 && t.Contains(str[0]))
            {
                char o = str[0];
                str = str.Substring(1);
                return o;
            }

            return ' ';
        }

        /// <summary>
        /// After rendering, each '*' is replaced with par.
        /// </summary>
        public static string Parse(string input, string par)
        {
            return Parse(input).Replace("*", par);
        }

        /// <summary>
        /// Builds with an empty role list and no callbacks; if that fails the input comes back
        /// unchanged.
        /// </summary>
        public static string Parse(string input)
        {
            Sentence sen = new Sentence(input, new List<Role>(), null, null, null);
            if (sen.valid) return sen.ToString();
            return input;
        }

        /// <summary>
        /// Replaces each delimited field with map's result; an unclosed field runs to the end, and
        /// with no map while tst is set the result is null at the first field.
        /// </summary>
        public static string Parse(string input, char ldlim, char rdlim, Func<string, string> map, bool tst = true)
        {
            string o = string.Empty;
            while (input.Length > 0)
            {
                int pos = input.IndexOf(ldlim);
                if (pos < 0)
                {
                    o += input;
                    input = string.Empty;
                }
                else
                {
                    if (pos > 0) o += input.Substring(0, pos);
                    input = input.Substring(pos + 1);
                    int endp = input.IndexOf(rdlim);
                    if (endp < 0) endp = input.Length;
                    string field = input.Substring(0, endp);
                    input = endp < input.Length ? input.Substring(endp + 1) : string.Empty;

                    if (map == null && tst) return null;
                    o += map(field);
                }
            }

            return o;
        }

        /// <summary>
        /// Text before the first sep, or the whole string when sep is absent.
        /// </summary>
        public static string LeftOf(string i, char sep)
        {
            return i.Split(sep)[0];
        }

        /// <summary>
        /// Text after the first sep only: "a@b@c" gives "b@c"; the whole string when sep is absent.
        /// </summary>
        public static string RightOf(string i, char sep)
        {
            int pos = i.IndexOf(sep);
            if (pos >= 0) return i.Substring(pos + 1);
            return i;
        }

        /// <summary>
        /// Upper-cases the first character only; the rest is left as is.
        /// </summary>
        public static string Capitalize(string str)
        {
            if (str.Length < 1) return str;
            return str[0].ToString().ToUpper() + str.Substring(1);
        }

        /// <summary>
        /// Splits on single spaces, so runs of spaces give empty pieces that are kept, and the
        /// spacing is rebuilt unchanged.
        /// </summary>
        public static string CapitalizeAll(string str)
        {
            string[] i = str.Split(' ');
            string o = string.Empty;
            bool sp = true;
            foreach (string s in i)
            {
                if (!sp) o += " ";
                sp = false;
                o += Capitalize(s);
            }
            return o;
        }

        /// <summary>
        /// Trims and drops empty pieces; if none remain, the trimmed string is returned alone, so
        /// the result always has at least one entry.
        /// </summary>
        public static string[] Split(string spl, char c)
        {
            spl = spl.Trim();
            string[] o = spl.Split(c).Where(s => !string.IsNullOrEmpty(s)).ToArray();
            if (o != null && o.Length > 0) return o;
            o = new string[1];
            o[0] = spl;
            return o;
        }

        /// <summary>
        /// Escapes the pattern, then turns each '*' into ".*" and anchors it, so "ab*" gives
        /// "^ab.*$".
        /// </summary>
        public static string WildcardToRegex(string pattern)
        {
            return "^" + System.Text.RegularExpressions.Regex.Escape(pattern).Replace("\\*", ".*") + "$";
        }
    }

    //-- Utilities

    internal class StringList
    {

        /// <summary>
        /// Keeps the unsplit text given at construction.
        /// </summary>
        public string dump = null;
        public List<string> list = new List<string>();

        public StringList()
        {
        }

        public StringList(string init, char spl = ' ')
        {
            this.Add(init, spl);
            this.dump = init;
        }

        /// <summary>
        /// Null or empty text adds nothing; otherwise every piece is appended, empty ones included.
        /// </summary>
        public void Add(string l, char spl = ' ')
        {
            if (!string.IsNullOrEmpty(l)) list.AddRange(l.Split(spl));
        }

        /// <summary>
        /// With once set the picked entry is removed; an empty list yields string.Empty.
        /// </summary>
        public string Get(bool once = false)
        {
            if (list.Count > 0)
            {
                int u = Rand.Rnd(0, list.Count - 1);
                string t = list[u];
                if (once) list.RemoveAt(u);
                return t;
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Fixed word pools, split on spaces, for random picks.
    /// </summary>
    static class StringLists
    {
        public static StringList Bar = new StringList("Luigi's Joe's Corner Oasis Lounge Cactus Camel Cafe Cantina Tropic");
        public static StringList Restaurant = new StringList("Italian Chinese Thai French Indian Mexican");
        public static StringList Hotel = new StringList("Star Broadway Palace Casino Glitter Glamour Astoria Luxor Emerald");
        public static StringList Tower = new StringList("Crystal Enterprise Skyline Galaxy Diamond Empire");
        public static StringList Nightclub = new StringList("Late_Night Pinky's Meteor Coctail Dance Tango");
        public static StringList Motel = new StringList("Henrik's Spring Sunset Palmtree Shell_Beach Downtown Hillside");
        public static StringList Reporting = new StringList("reporting here");
    }

    /// <summary>
    /// Space-separated name pools for random picks through Get.
    /// </summary>
    static class Names
    {
        public static StringList Male = new StringList("James John Robert William Charles George Frank Joseph Edward Harry Walter Arthur Henry Albert Raymond Louis Fred Howard Ralph Jack Thomas Richard Paul Carl Eugene Herbert Leonard Lloyd Martin Oscar Roy Stanley Vincent Warren Clarence Chester Harold Leo Milton Morris");
        public static StringList Female = new StringList("Mary Helen Dorothy Margaret Ruth Betty Virginia Mildred Frances Elizabeth Evelyn Alice Anna Jean Lillian Rose Marie Irene Grace Louise Edna Gladys Hazel Ethel Thelma Lucille Pauline Vera Agnes Bernice Clara Doris Esther Florence Gloria Harriet Ida Josephine Kathleen Lois");
        public static StringList Surname = new StringList("Smith Johnson Brown Miller Davis Wilson Moore Taylor Anderson Thomas Jackson White Harris Martin Thompson Clark Lewis Walker Hall Allen Young King Wright Baker Carter Adams Nelson Mitchell Roberts Turner Phillips Campbell Parker Evans Edwards Collins Stewart Morris Murphy Cook Rogers Morgan Cooper Peterson Reed Bailey Bell Kelly Howard Ward Cox Richardson Wood Watson Brooks Bennett Gray Hughes Price Sanders Myers Long Ross Foster Powell Jenkins Perry Russell Sullivan Fisher Hayes Graham Wallace Cole West Jordan Reynolds Hamilton Ford Marshall Owens Harrison Gibson Kennedy Wells Burke");
    }
}
