/*
 * Declares an empty public class with no members or behavior.
 */
namespace Selmerel.Database.Drivers;
public class Class1
{
}
