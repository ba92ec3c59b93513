/*
 * Holds shared state for the whole process: the rule set, the world roots, a simulated clock and
 * the word lexicon. It also has setup routines that fill in the lexicon, the world types and the
 * rules. InitLexicon maps word forms to type elements with a grammatical function, InitWorld
 * registers the thing type and the contains and knows rules, and RuleConnector turns any named
 * rule into a connector whose exits come from solving that rule.
 */
using System;
using System.Collections.Generic;
using System.CodeDom;

namespace Drama {
  internal static class Global {
    public static Rules Rules = Reality.Rules;
    /// <summary>
    /// The simulated clock starts at DateTime's default value and moves forward one minute on each
    /// Progress call.
    /// </summary>
    public static DateTime Now = default(DateTime);
    public static RealityRoot Root = Reality.Root;
    public static MetaReality Meta = Reality.Meta;
    public static Lexicon Lexicon = new Lexicon();

    public static INode NewNode(object root) {
      // A Role root gets a Game.Actor node; anything else, including null, gets a plain
      // Adventure.Node.
      if (root is Role) {
        return new Game.Actor(root as Role);
      }
      return new Adventure.Node();
    }

    public static void Progress() {
      Now = Now.AddMinutes(1);
    }

    public static void InitLexicon() {
      var worddef = TypeElement.NewType("word");
      var be = TypeElement.NewType("be", "word");
      var have = TypeElement.NewType("have", "word");
      Lexicon.Assign("word", worddef);
      Lexicon.Assign("words", "plural", worddef);
      Lexicon.Assign("be", be);
      Lexicon.Assign("is", "singular", be);
      Lexicon.Assign("are", "plural", be);
      Lexicon.Assign("was", "past singular", be);
      Lexicon.Assign("were", "past", be);
      Lexicon.Assign("am", "I", be);
      Lexicon.Assign("have", have);
      Lexicon.Assign("has", "singular", have);
      Lexicon.Assign("had", "past", have);
    }

    public static void InitWorld() {
      Meta.reality = Root;
      // The default detailer of the thing type returns the named detail. The "is" detailer instead
      // builds tag text from the detail lists "is attributes" and "is states", which are set here
      // to height and dead.
      TypeElement.NewType("thing").SetDetailer(
        delegate (TypeElement t, Element e, string d) {
          return t.Detail(d);
        }).AddDetailer("is", delegate (TypeElement t, Element e, string d) {
          return e.TagsAsString(t.DetailAsStrings("is attributes"), t.DetailAsStrings("is states"));
        })
        .SetDetail("is attributes", "height", ' ')
        .SetDetail("is states", "dead", ' ')
        .SetDetail("elements", "hair", ' ')
        .SetDetail("height", "short,medium,tall", ' ')
        .SetDetail("hair", "red,black,brown", ' ')
      ;
      // contains(a,b) holds when in(b,a) holds, with the variables swapped.
      Rules.NewRule("contains")
        .OrBA("in");
      // knows(a,b) holds when any of the listed relations links a to b.
      Rules.NewRule("knows")
        .OrAB("relative")
        .OrAB("friend")
        .OrAB("lover")
        .OrAB("neighbour")
        .OrAB("friend");
      Rules.AddRelation(new PrologIsDetail("is"));
      Rules.AddRelation(TypeElement.NewType("exit"));
      Rules.AddRelation(TypeElement.NewType("opening", "exit"));
    }

    public static OConnector RuleConnector(string rule) {
      return new OConnector(
        new Connector<object, object>.Exits(
          delegate (object loc) {
            var ls = new List<Connector<object, object>.Exit>();
            // Each solution's B becomes one exit from loc, labelled with the rule name and given
            // the value 1.
            foreach (var r in Prolog.SolveB(loc, rule).AsList) {
              ls.Add(new Connector<object, object>.Exit(loc, rule, r.B, 1));
            }
            return ls;
          }
          )
      );
    }
  }
}
