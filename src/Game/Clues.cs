/*
 * Registry of builders that turn a trait into evidence. Init fills Clues with one delegate per
 * trait key. Each delegate takes a fact sentence and the actor it concerns, and creates an
 * Evidence item owned by that actor and tied to the fact as its clue. Callers look a trait up by
 * key and invoke its delegate. Init uses Dictionary.Add, so a second call throws on the first key
 * that is already present.
 */
using System.Collections.Generic;
using Drama;
using Adventure;
using UnityEngine;
using Engine;

namespace Game {
    static class CluesFactory {
        /// <summary>
        /// Receives the fact the clue supports and the actor who will own the resulting evidence.
        /// </summary>
        public delegate void Clue(Sentence s, Actor a);

        public static Dictionary<string, Clue> Clues = new Dictionary<string, Clue>();

        public static void Init() {
            // Most builders mark the owner with SetOwnerPrint. villa, penthouse and spending use
            // SetOwner plus a signature instead.
            Clues.Add("gambler", (s, c) => {
                var e = new Evidence("casino token", "casino token").SetOwnerPrint(c).SetClue(s);
                e.hidden = false;
                e.icon = "Cash";
                e.desc = "This token proves that whoever owned it was a gambler.";
            });
            Clues.Add("debts", (s, c) => {
                var e = new Evidence("document", "unpaid bills").SetOwnerPrint(c).SetClue(s);
                e.hidden = false;
                e.desc = "It appears like somebody had a serious money problem.";
            });
            Clues.Add("villa", (s, c) => {
                // Also stores the item in the actor's hasvilla field. penthouse does the same with
                // haspent, and fastcar with hasgarage.
                var e = c.hasvilla = new Evidence("document", "estate papers").SetOwner(c).SetClue(s);
                e.AddSignature(c);
                e.desc = "Purchase deeds for a villa estate.";
                e.hidden = false;
            });
            Clues.Add("penthouse", (s, c) => {
                var e = c.haspent = new Evidence("key", "elevator key").SetOwner(c).SetClue(s);
                e.AddSignature(c);
                e.desc = "A penthouse elevator key.";
                e.hidden = false;
            });
            Clues.Add("spending", (s, c) => {
                var e = new Evidence("account", "large sum withdrawal").SetOwner(c).SetClue(s);
                e.AddSignature(c);
                e.hidden = false;
                e.desc = "Seems like somebody was spending lots of money.";
            });
            Clues.Add("addict", (s, c) => {
                var e = new Evidence("syringe", "morphine syringe").SetOwnerPrint(c).SetClue(s);
                e.hidden = false;
                e.desc = "An evidence of drug abuse and addiction.";
                e.icon = "Sample";
            });
            Clues.Add("drunk", (s, c) => {
                var e = new Evidence("bottle", "liquor bottle").SetOwnerPrint(c).SetClue(s);
                e.hidden = false;
                e.icon = "Sample";
                e.desc = "An evidence of drug abuse and addiction.";
            });
            Clues.Add("fastcar", (s, c) => {
                var e = new Evidence("key", "car keys").SetOwnerPrint(c).SetClue(s);
                e.hidden = false;
                e.icon = "Key";
                e.desc = "Somebody recently bought a car, and there has to be a garage somewhere.";
                c.hasgarage = e;
            });
            // Creates one of two items at random. Both variants are marked hidden, while most
            // other clues here set hidden to false.
            Clues.Add("blackbook", (s, c) => {
                if (Rand.Chance(1)) {
                    var e = new Evidence("photo", "indecent photos").SetOwnerPrint(c).SetClue(s);
                    e.desc = "Some indecent photographs, most likely blackmail material.";
                    e.hidden = true;
                } else {
                    var n = new Evidence("document","black notebook").SetOwnerPrint(c).SetClue(s);
                    n.desc = "A notebook containing secrets and scandalous information about a number of people.";
                    n.hidden = true;
                }
            });
            Clues.Add("weapon", (s, c) => {
                var e = new Evidence("item", "bullets pack").SetOwnerPrint(c).SetClue(s);
                e.desc = "Looks like somebody recently bought a gun.";
                e.hidden = false;
                e.icon = "Bullet";
            });
            Clues.Add("jewelry", (s, c) => {
                var e = new Evidence("document", "jeweller's bill").SetOwnerPrint(c).SetClue(s);
                e.hidden = false;
                e.desc = "Whoa! Somebody was spending lots of cash at the jeweller's...";
            });
            Clues.Add("letter", (s, c) => {
                // The note comes from EvidenceFactory, and the owner print and clue are then
                // chained onto it. hidden is not set here.
                var e = EvidenceFactory.Note(c, null, "blackmail note");
                e.SetOwnerPrint(c).SetClue(s);
                e.desc = "The note says: pay up or your dirty little secret gets out!";
            });
        }
    }
}
