/*
 * Kinds of document change, where None is the default.
 */
namespace Selmerel.Transfer;

public enum DocumentAction
{
    None,
    Add,
    Remove,
    Replace,
}
