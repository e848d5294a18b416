/*
 * Declares an empty public class in the Selmerel.OData namespace.
 */
namespace Selmerel.OData;

public class Class1
{
}
