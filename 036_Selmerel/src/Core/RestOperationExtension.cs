/*
 * Adds a Replace extension method to RestOperation that takes the operation to replace it with.
 */
namespace Selmerel.Core;

public static class RestOperationExtension
{
    public static void Replace(this RestOperation oldobj, RestOperation newoperation)
    {
        if (oldobj != null)
        {
            oldobj = newoperation;
        }
    }
}
