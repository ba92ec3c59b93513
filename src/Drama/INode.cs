/*
 * Node contract with a root meta object, an agent actor, and a settable Known flag like the one on
 * IFact.
 */
namespace Drama {
    internal interface INode : IMeta { 
        IMeta root { get; }
        IActor agent { get; }
        bool Known { get; set; }
    }
}
