/*
 * Modification kind: none, find-and-replace string, expression, or regular expression.
 */
namespace Selmerel.Transfer.Dataflow
{
    public enum DataModificationType
    {
        None,
        FindReplaceString,
        RunExpression,
        RunRegEx,
    }
}
