/*
 * Box-Cox option with two members, NULL (value 0) and AUTO.
 */
namespace Selmerel.Transfer.Dataflow
{
    public enum BoxCoxTransformation
    {
        NULL,
        AUTO
    }
}
