/*
 * Declares Location as a Role subclass with no members of its own.
 */
using Engine;
using Drama;

namespace Adventure
{
    internal class Location : Role
    {
    }
}
