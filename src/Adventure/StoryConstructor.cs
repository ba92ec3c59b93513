/*
 * Declares StoryConstructor, an Element subclass whose details the story factory reads.
 */
using Engine;
using Drama;

namespace Adventure
{
    internal class StoryConstructor : Element
    {
    }
}
