/*
 * Shared operand stack for visitors that turn AE expressions into OData nodes; Result reads the
 * top node without popping it.
 */
using Microsoft.OData.UriParser;

namespace Selmerel.OData.Ado;

internal abstract class ODataUriBuilderBase : Selmerel.RulesEngine.AeVisitorBase
{
    public SingleValueNode Result => ODataNodeStack.Peek();

    protected readonly Stack<SingleValueNode> ODataNodeStack = new();

    protected void Push(SingleValueNode node) => ODataNodeStack.Push(node);
    protected SingleValueNode Pop() => ODataNodeStack.Pop();
}
