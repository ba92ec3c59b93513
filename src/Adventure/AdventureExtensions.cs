/*
 * Helpers that connect facts, fact sheets, the theatre and the roster. Reveal marks a fact and
 * every node it concerns as known. Add files one fact under the unique name of each object it is
 * about. The three Reveal wrappers call ITheatre.Reveal and return either a count or the first
 * fact found. AddEventCast adds each actor of an event to the roster.
 */
using Drama;
using Engine;
using System;
using System.Collections.Generic;
using System.Linq;



namespace Adventure {
    static class AdventureExtensions {

        public delegate bool VerifyFact(IFact fact);


        public static void Reveal(this IFact self) {
            self.Known = true;
            // About() yields plain objects; AsNode maps each to a node, and null results are
            // skipped, so objects that are not nodes stay untouched.
            foreach(INode node in self.About().Select(o => o.AsNode())) {
                if(node != null)
                    node.Known = true;
            }
        }



        public static void Add(this IFactSheet self, IFact fct) {
            // A fact about two objects is stored twice, once under each name.
            foreach(object n in fct.About()) {
                self.Add(n.ToUniqueName(), fct);
            }
        }



        /// <summary>
        /// RevealSequence and RevealRandom differ only in the flag passed to Reveal (false here,
        /// true there), and both return how many facts came back.
        /// </summary>
        public static int RevealSequence(this ITheatre self, int cnt, Predicate<IFact> ver=null) {
            return self.Reveal(cnt, false, null, ver).Count();
        }

        public static int RevealRandom(this ITheatre self, int cnt, Predicate<IFact> ver=null) {
            return self.Reveal(cnt, true, null, ver).Count();
        }

        public static IFact RevealFact(this ITheatre self, string about=null, VerifyFact ver=null) {

            // The filter keeps facts about the given unique name, or any fact when about is null.
            // ver receives the fact cast to Sentence, which is null for any other fact type. The
            // result is the first match, or null.
            List<IFact> rf = self.Reveal(1, true, o => about == null || o.ToUniqueName() == about, v => {
                if(ver != null && !ver(v as Sentence))
                    return false;
                return true;
            }).ToList();

            if(rf.Count > 0)
                return rf[0];
            return null;
        }



        public static void AddEventCast(this IRoster self, IEvent evnt) {

            Node ev = evnt.AsNode() as Node;
            foreach(object o in evnt.Actors()) {
                self.AddNode(o);
            }


        }





    }
}
