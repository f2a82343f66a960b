/*
 * Declares an empty internal class with no members, visible only inside this assembly.
 */
namespace Platform.Shared.VectorDB;

internal class Class1
{
}
