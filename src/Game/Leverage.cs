/*
 * Holds one piece of leverage or one statement: display text, a brief, an optional sentence, its
 * flags, and the case file it belongs to.
 */
using System.Collections.Generic;
using Drama;

namespace Game {
    class Leverage {
        public string text;
        public string brief;
        public Sentence sentence;
        public Sentence original_sentence;
        public List<string> flags;
        public List<string> verified = new List<string>();
        public global::Adventure.Theatre casefile;

        public Leverage(global::Adventure.Theatre cf, string b, string t, List<string> f = null) {
            casefile = cf;
            flags = f;
            brief = b;
            text = t;
            if (f == null)
                flags = new List<string>();
        }

        /// <summary>
        /// When no flags are given, the sentence's own flags list is used, so both refer to the
        /// same list object. original_sentence keeps s after AddLeverage replaces sentence.
        /// </summary>
        public Leverage(global::Adventure.Theatre cf, string b, string t, Sentence s, List<string> f = null) {
            casefile = cf;
            brief = b;
            text = t;
            original_sentence = sentence = s;
            flags = f;
            if (f == null)
                flags = s.flags;
        }
    }
}
