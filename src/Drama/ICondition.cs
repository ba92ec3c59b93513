/*
 * A meta object that tests whether a given object matches it.
 */
namespace Drama { 
    internal interface ICondition : IMeta {
        bool Match(object t);
    }
}
