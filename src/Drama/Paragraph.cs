/*
 * Renders a list of sentences as prose. Render works through them in order and sorts them into
 * groups: each sentence is joined onto the current group unless the grammar breaks every sentence
 * or the previous sentence's BreakBefore returns true, and each group becomes one sentence. The
 * static helpers strip a pattern's marks, and they split comma-separated flag lists and test
 * whether any or all of one list's flags are in another.
 */
using System.Collections.Generic;
using System.Linq;
using Engine;

//  Paragraph
//  -- A run of sentences told together: sentences about the same subject join, the others break.

namespace Drama
{
    internal class Paragraph
    {
        // marks around a pattern: a break before it, a break after it, a sentence not told about the role
        public const char BreakBeforeMark = '<', BreakAfterMark = '>', NotAboutMark = '~';

        public List<Sentence> sentences = new List<Sentence>();
        public Grammar context;

        public Paragraph()
        {
        }

        public Paragraph(string text) : this(new Sentence(text))
        {
        }

        public Paragraph(Sentence s)
        {
            AddSentence(s);
        }

        public Paragraph AddSentence(Sentence s)
        {
            sentences.Add(s);
            return this;
        }

        /// <summary>
        /// The grammar is reset before a sentence when reset_all or that sentence's reset_before is
        /// set, and the first sentence always opens a group. The bool passed to each sentence's
        /// Render is true for a group's first sentence and false for a joined one. In the tests,
        /// "John Smith saw Mary Jones", "left" and "ran" form one group and give "John Smith saw
        /// Mary Jones, left and ran."
        /// </summary>
        public string Render(Grammar ctx)
        {
            var told = new List<List<string>>();
            Sentence last = null;
            foreach (Sentence s in sentences)
            {
                if (ctx.reset_all || s.reset_before) ctx.Reset();
                if (last != null && !ctx.break_all && !last.BreakBefore(s))
                    told[told.Count - 1].Add(s.Render(ctx, false));
                else
                    told.Add(new List<string> { s.Render(ctx, true) });
                last = s;
            }
            return string.Join(" ", told.Select(t => End(Sentence.Capitalize(t.ToListing(",", " and")))));
        }

        static string End(string s)
        {
            // Adds a full stop unless the text is empty or already ends in '.', '!' or '?'.
            return s.Length == 0 || ".!?".Contains(s[s.Length - 1]) ? s : s + ".";
        }

        /// <summary>
        /// The marks come off in a fixed order: a leading '~', then a leading '&lt;', then a
        /// trailing '&gt;'. So "~&lt;[killer] ran&gt;" gives "[killer] ran" with all three flags
        /// set.
        /// </summary>
        public static string Unwrap(string pattern, out bool break_before, out bool break_after, out bool notrep)
        {
            notrep = Sentence.Mode(ref pattern, NotAboutMark);
            break_before = Sentence.Mode(ref pattern, BreakBeforeMark);
            break_after = pattern.EndsWith(BreakAfterMark);
            return break_after ? pattern.Substring(0, pattern.Length - 1) : pattern;
        }

        public static List<string> MakeFlags(string text, char sep = ',')
        {
            // Parts are not trimmed, so "a ,A " gives "a " and "A ". Null or empty text gives an
            // empty list rather than one empty flag.
            return string.IsNullOrEmpty(text) ? new List<string>() : text.Split(sep).ToList();
        }

        public static bool TestFlagsAny(IList<string> l, IList<string> f)
        {
            // True when any flag of f is in l, so an empty f gives false.
            return f.Any(l.Contains);
        }

        public static bool TestFlagsAny(IList<string> l, string f, char sep = ',')
        {
            return TestFlagsAny(l, MakeFlags(f, sep));
        }

        /// <summary>
        /// Both strings are split on the same separator before the test.
        /// </summary>
        public static bool TestFlagsAny(string l, string f, char sep)
        {
            return TestFlagsAny(MakeFlags(l, sep), f, sep);
        }

        public static bool TestFlagsAll(IList<string> l, IList<string> f)
        {
            // True when every flag of f is in l, so an empty f gives true.
            return f.All(l.Contains);
        }

        public static bool TestFlagsAll(IList<string> l, string f, char sep = ',')
        {
            return TestFlagsAll(l, MakeFlags(f, sep));
        }
    }
}
