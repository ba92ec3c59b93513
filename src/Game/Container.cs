/*
 * Holds one searchable container's settings as public fields, filled through chained calls in
 * which each method writes its fields and returns the same instance. Samples build up in a list,
 * one entry per call. Lock, hideout, examines, contents and cost are single values that a later
 * call overwrites.
 */
using System.Collections.Generic;

namespace Game {
    // a piece of furniture to search: what samples it gives, how it is locked, what it may hide
    class Container {

        public string name, depends, locktype, contains, hides;
        public int cost, examines, lockpicks, lockchance, hidechance;
        public List<(string item, string tags, int chance)> samples = new List<(string, string, int)>();

        public Container AddSamples(string item, string tags, int chance = 100) {
            samples.Add((item, tags, chance));
            return this;
        }

        /// <summary>
        /// Records a sample with a null item, given by tags only. An int second argument selects
        /// this overload, while two strings bind to the first one with chance 100.
        /// </summary>
        public Container AddSamples(string tags, int chance) {
            return AddSamples(null, tags, chance);
        }

        /// <summary>
        /// Sets the lock's type, pick count and chance together, so a second call replaces the
        /// whole lock.
        /// </summary>
        public Container AddLock(string type, int picks, int chance) {
            locktype = type;
            lockpicks = picks;
            lockchance = chance;
            return this;
        }

        public Container AddHideout(int chance, string what = null) {
            hidechance = chance;
            hides = what;
            return this;
        }

        public Container Examines(int n) {
            examines = n;
            return this;
        }

        public Container AddContains(string what) {
            contains = what;
            return this;
        }

        public Container SetCost(int c) {
            cost = c;
            return this;
        }
    }
}
