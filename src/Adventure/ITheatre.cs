/*
 * Contract for a theatre. It has settable depth, bit count, bit string, report and role-exclusion
 * predicate, plus a read-only maximum depth, story paragraphs, a plot role and a Reveal query for
 * facts.
 */
using System;
using System.Collections.Generic;

using Drama;

namespace Adventure {

    internal interface ITheatre {
        int Depth { get; set; }
        int MaxBits { get; set; }
        string Bits { get; set; }
        string Report { get; set; }
        Predicate<IRole> Exclude { get; set; }
        /// <summary>
        /// Reveal takes a count, a random flag, an optional object predicate and an optional fact
        /// predicate. Both predicates default to null.
        /// </summary>
        IEnumerable<IFact> Reveal(int cnt, bool rnd=false, Predicate<object> about=null, Predicate<IFact> ver=null);
        int MaxDepth { get; }

        IEnumerable<Paragraph> Story { get; }
        IRole Plot { get; }
    }
}
