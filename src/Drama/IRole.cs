/*
 * Role contract that exposes its current node and a method to create a new node.
 */
namespace Drama { 
    internal interface IRole : IMeta {
        INode node { get; }

        INode NewNode();
    }
}
