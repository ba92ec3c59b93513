/*
 * Contract to list nodes, add a node built from a meta object, and look a node up by string id.
 */
using System.Collections.Generic;

using Drama;

namespace Adventure {
    internal interface IRoster {
        IEnumerable<INode> Nodes { get; }
        INode AddNode(object meta);
        INode FindNode(string id);
    }
}
