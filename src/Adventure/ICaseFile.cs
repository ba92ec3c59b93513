/*
 * A case file: a drama node that keeps a set of facts and takes new ones.
 */
using System.Collections.Generic;

using Drama;

namespace Adventure {
    internal interface ICaseFile : INode {
        IEnumerable<IFact> Facts { get; }
        void AddFact(IFact fact);
    }
}
