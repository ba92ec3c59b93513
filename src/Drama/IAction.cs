/*
 * Contract for an action with an acting actor, a target actor, a verb, an object and a start time,
 * plus Start, End and Try operations and a containing Where.
 */
namespace Drama {
    internal interface IAction : IMeta, IContained {
        IActor Who { get; }
        IActor To { get; }
        IVerb Verb { get; }
        IMeta What { get; }
        ITime Started { get; }
        void Start();
        void End();
        IMeta Try();
        bool IsVerb(string flt);
    }
}
