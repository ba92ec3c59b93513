/*
 * A meta object that exposes, through Where, the container it belongs to.
 */
namespace Drama {
    internal interface IContained : IMeta {
        IContainer Where { get; }
    }
}
