/*
 * Declares Actor as an internal class in the Adventure namespace with no members.
 */
using Engine;
using Drama;

namespace Adventure
{
    internal class Actor
    {
    }
}
