/*
 * Supplies helpers used across the engine: list utilities, string conversion and line wrapping,
 * dictionary get-or-set, and random selection. Many members only forward to Paragraph, Sentence,
 * Element or Rand. The random helpers that take no Random argument all draw from the shared
 * Rand.rnd, so Seed makes their sequence repeatable and Reseed replaces it with an unseeded
 * generator.
 */
using Drama;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Engine
{
    static class ListExtensions
    {
        /// <summary>
        /// Builds a full list eagerly; the 'as' cast turns items that are not O into null entries
        /// instead of dropping them.
        /// </summary>
        public static IEnumerable<O> ToEnumerable<T, O>(this IEnumerable<T> cc) where O : class
        {
            var dd = new List<O>();
            foreach (var c in cc)
                dd.Add(c as O);
            return dd;
        }

        public static string ToListing<obj>(this IEnumerable<obj> cc, string comma = ",", string and = ",")
        {
            // A single item is returned as its own text. Otherwise and goes before the last item
            // and comma between earlier ones: with ", " and " and ", ["a","b","c"] gives "a, b and
            // c", and an empty sequence gives an empty string. With the defaults both separators
            // are a bare comma.
            var dd = cc.ToList();
            if (dd.Count == 1)
                return dd[0].ToString();
            var str = string.Empty;
            for (int i = 0; i < dd.Count; i++)
            {
                if (i == dd.Count - 1)
                    str += and;
                else if (i > 0)
                    str += comma;
                str += dd[i].ToString();
            }
            return str;
        }

        public static bool TestFlagsAny(this IList<string> l, IList<string> f)
        {
            return Paragraph.TestFlagsAny(l, f);
        }

        public static bool TestFlagsAny(this IList<string> l, string f, char sep = ',')
        {
            return Paragraph.TestFlagsAny(l, f, sep);
        }

        public static bool TestFlagsAll(this IList<string> l, IList<string> f)
        {
            return Paragraph.TestFlagsAll(l, f);
        }

        public static bool TestFlagsAll(this IList<string> l, string f, char sep = ',')
        {
            return Paragraph.TestFlagsAll(l, f, sep);
        }

        public static List<obj> SetAdd<obj>(this List<obj> l, obj o)
        {
            // Adds only when Contains finds no equal item, giving set-like behaviour; returns the
            // same list for chaining.
            if (!l.Contains(o))
                l.Add(o);
            return l;
        }

        public static obj Rnd<obj>(this List<obj> l)
        {
            return Rand.Rnd(l);
        }

        public static obj RndSafe<obj>(this List<obj> l) where obj : class
        {
            return Rand.RndSafe(l);
        }

        public static List<obj> SetAdd<obj>(this List<obj> l, IEnumerable<obj> ol)
        {
            // A null source is ignored; duplicates inside the source are also added once, since
            // each check sees earlier additions.
            if (ol != null)
                foreach (var o in ol)
                    if (!l.Contains(o))
                        l.Add(o);
            return l;
        }

    }

    static class StringExtensions
    {
        public static List<string> MakeFlags(this string str, char sep = ',')
        {
            return Paragraph.MakeFlags(str, sep);
        }

        public static string LeftOf(this string str, char sep)
        {
            return Sentence.LeftOf(str, sep);
        }

        public static string Parse(this string str)
        {
            return Sentence.Parse(str);
        }

        public static string SurroundWith(this string str, string with)
        {
            // The same string goes on both sides, e.g. "x".SurroundWith("'") gives "'x'".
            return with + str + with;
        }

        public static PermanentElement ElementFromId(this string id)
        {
            return Element.ElementFromId(id);
        }

        public static string Capitalize(this string str)
        {
            return Sentence.Capitalize(str);
        }

        public static string CapitalizeAll(this string str)
        {
            return Sentence.CapitalizeAll(str);
        }

        public static int ToInt(this string str, int def = 0)
        {
            // Returns def for null, empty or unparsable text.
            var i = def;
            if (str.TryInt(ref i))
                return i;
            else
                return def;
        }
        public static double ToDouble(this string str, double def = 0)
        {
            var i = def;
            if (str.TryDouble(ref i))
                return i;
            else
                return def;
        }

        public static DateTime ToTime(this string str, DateTime def)
        {
            var i = def;
            if (str.TryTime(ref i))
                return i;
            else
                return def;
        }

        public static bool TryInt(this string str, ref int def)
        {
            // On failure def keeps its incoming value; any exception from Convert is caught and
            // reported as false. Convert.ToInt32 uses the current culture and rejects fractional
            // text such as "1.5".
            if (string.IsNullOrEmpty(str))
                return false;
            try
            {
                def = Convert.ToInt32(str);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public static bool TryDouble(this string str, ref double def)
        {
            if (string.IsNullOrEmpty(str))
                return false;
            try
            {
                def = Convert.ToDouble(str);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public static bool TryTime(this string str, ref DateTime def)
        {
            // Same pattern with Convert.ToDateTime, which also depends on the current culture.
            if (string.IsNullOrEmpty(str))
                return false;
            try
            {
                def = Convert.ToDateTime(str);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public static string[] Splitter(this string self, char spl)
        {
            return Sentence.Split(self, spl);
        }

        public static List<string> LineBreak(this string txt, int max)
        {
            // Each pass takes up to max characters. A '#' in that window ends the line there and
            // is dropped; otherwise a full window is cut at its last space, which is dropped, or
            // cut hard at max when there is no space after position 0; a shorter window is the
            // final line. "hello world" with max 8 gives ["hello", "world"], "ab#cd" gives ["ab",
            // "cd"], and empty text gives an empty list.
            var lst = new List<string>();
            while (txt.Length > 0)
            {
                var lin = txt.Substring(0, Math.Min(max, txt.Length));
                var ind = lin.IndexOf('#');
                if (ind >= 0)
                {
                    lin = lin.Substring(0, ind);
                    txt = txt.Substring(ind + 1);
                }
                else if (lin.Length == max)
                {
                    var sen = lin.LastIndexOf(' ');
                    if (sen > 0)
                    {
                        lin = lin.Substring(0, sen);
                        txt = txt.Substring(sen + 1);
                    }
                    else
                        txt = txt.Substring(lin.Length);
                }
                else
                {
                    txt = string.Empty;
                }
                lst.Add(lin);
            }
            return lst;
        }
    }

    static class DictionaryExtensions
    {
        // null secured get, set
        public static O Get<T, O>(this Dictionary<T, O> self, T ndx)
        {
            // Returns default(O), null for reference types, when the key is absent.
            if (self.ContainsKey(ndx))
                return self[ndx];
            else
                return default(O);
        }

        // if null, generate
        public static O Set<T, O>(this Dictionary<T, O> self, T ndx, Func<O> newo)
        {
            O nn;
            // The factory runs only for a missing key, so an existing entry is returned without
            // calling it.
            if (!self.ContainsKey(ndx))
            {
                nn = newo();
                self.Add(ndx, nn);
            }
            else
                nn = self[ndx];
            return nn;
        }

        // adds or sets
        public static O Set<T, O>(this Dictionary<T, O> self, T ndx, O val)
        {
            // Adds or overwrites, then returns the stored value.
            if (self.ContainsKey(ndx))
                self[ndx] = val;
            else
                self.Add(ndx, val);
            return val;
        }
    }

    // random functions
    static class Rand
    {
        /// <summary>
        /// Shared generator behind every overload that takes no Random argument.
        /// </summary>
        public static Random rnd = new Random();

        public static void Reseed()
        {
            rnd = new Random();
        }

        public static void Seed(int seed)
        {
            // A fixed seed makes the following draws repeat from run to run.
            rnd = new Random(seed);
        }

        public static float Rnd(float a, float b)
        {
            // The result lies in [a, b) because NextDouble stays below 1.
            return (float)(a + (rnd.NextDouble() * (b - a)));
        }

        public static int Rnd(int a, int b)
        {
            // Both bounds are inclusive: Rnd(1, 6) calls Next(6) for 0..5 and returns 1..6. When b
            // is one less than a, Next(0) returns 0 and the result is a; a wider inverted range
            // makes Next throw ArgumentOutOfRangeException.
            return a + rnd.Next(b - a + 1);
        }

        public static bool Check(int l1, int l2)
        {
            // Draws 0..l1 and 0..l2 and compares them; Check(0, 5) is always true, while Check(5,
            // 0) is true only when the first draw is 0, one chance in six.
            return Rnd(0, l1) <= Rnd(0, l2);
        }

        public static float Rnd(Random rnd, float a, float b)
        {
            return (float)(a + (rnd.NextDouble() * (b - a)));
        }

        public static int Rnd(Random rnd, int a, int b)
        {
            return a + rnd.Next(b - a + 1);
        }

        public static obj RndSafe<obj>(Random rnd, List<obj> list) where obj : class
        {
            // Null or empty input gives null instead of an index error.
            if (list == null || list.Count == 0)
                return null;
            else
                return list[Rnd(rnd, 0, list.Count - 1)];
        }

        public static obj RndSafe<obj>(Random rnd, obj[] list) where obj : class
        {
            if (list == null || list.Length == 0)
                return null;
            else
                return list[Rnd(rnd, 0, list.Length - 1)];
        }

        public static obj Rnd<obj>(Random rnd, List<obj> list)
        {
            // On an empty list Rnd(0, -1) returns 0, and indexing list[0] then throws
            // ArgumentOutOfRangeException.
            return list[Rnd(rnd, 0, list.Count - 1)];
        }

        public static obj Rnd<obj>(Random rnd, obj[] list)
        {
            return list[Rnd(rnd, 0, list.Length - 1)];
        }

        public static obj RndSafe<obj>(List<obj> list) where obj : class
        {
            if (list == null || list.Count == 0)
                return null;
            else
                return list[Rnd(rnd, 0, list.Count - 1)];
        }

        public static obj Rnd<obj>(List<obj> list)
        {
            return list[Rnd(rnd, 0, list.Count - 1)];
        }

        public static obj RndSafe<obj>(obj[] list) where obj : class
        {
            if (list == null || list.Length == 0)
                return null;
            else
                return list[Rnd(rnd, 0, list.Length - 1)];
        }

        public static obj Rnd<obj>(obj[] list)
        {
            return list[Rnd(rnd, 0, list.Length - 1)];
        }

        public static List<obj> RndFloat<obj>(List<obj> list, float cnt, obj exclude)
        {
            // Wraps the single excluded item in a list and defers to the list overload.
            var exc = new List<obj>();
            exc.Add(exclude);
            return RndFloat<obj>(list, cnt, exc);
        }

        public static List<obj> RndCount<obj>(List<obj> list, int cnt, obj exclude)
        {
            var exc = new List<obj>();
            exc.Add(exclude);
            return RndCount<obj>(list, cnt, exc);
        }

        public static List<obj> RndFloat<obj>(List<obj> list, float cnt, List<obj> exclude = null)
        {
            // The fraction of the list size is truncated: cnt 0.5 on five items asks for 2.
            return RndCount<obj>(list, (int)(cnt * list.Count), exclude);
        }

        public static List<obj> RndCount<obj>(List<obj> list, int cnt, List<obj> exclude = null)
        {
            var n = new List<obj>();
            // A zero or negative count returns an empty list.
            if (cnt <= 0)
                return n;
            if (list != null && list.Count > 0)
            {
                // Draws without replacement from a copy, so the input list is untouched; exclude
                // removes the first equal entry for each item, and no more items are returned than
                // remain.
                var cp = new List<obj>(list);
                if (exclude != null)
                    foreach (var x in exclude)
                        cp.Remove(x);
                while (cnt > 0 && cp.Count > 0)
                {
                    cnt--;
                    var ii = Rnd(0, cp.Count - 1);
                    n.Add(cp[ii]);
                    cp.RemoveAt(ii);
                }
            }
            return n;
        }

        public static char Rnd(string str)
        {
            // Picks one character; an empty string throws.
            return str[Rnd(0, str.Length - 1)];
        }

        public static bool Chance(int max = 1)
        {
            // True with probability 1/(max+1): the default max 1 gives one in two, and Chance(0)
            // is always true.
            return (Rnd(0, max) == 0);
        }

        public static bool Chance(System.Random rnd, int max = 1)
        {
            return (Rnd(rnd, 0, max) == 0);
        }
    }
}
