/*
 * Walks one function's expression tree and records on that function's graph node each $-prefixed
 * function it calls. A call is pushed on a stack when its identifier is visited and popped when
 * its function node is visited. Element reads are credited to the call on top of the stack. Every
 * call found, nested or not, is attached to the top function.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.RulesEngine;

internal class DollarFunctionVisitor : AeVisitorBase
{
    private readonly DollarFunctionDependency Top;

    public readonly Stack<DollarFunctionDependency> Stack = new Stack<DollarFunctionDependency>();
    public NamedObjectList<DollarFunctionDependency> Functions = new NamedObjectList<DollarFunctionDependency>();

    public DollarFunctionVisitor(string name, AeExpression expr, NamedObjectList<DollarFunctionDependency> list)
    {
        Functions = list;
        // The node is shared with the graph. An existing node of that name is reused, so calls
        // from several expressions accumulate on it.
        Top = AddFunction(name);
    }

    protected override void RunVisitor(AlBase expr)
    {
        expr.Accept(this);
    }

    public override void Identifier(AeIdentifier node)
    {
        //handle element
        if (IsFirstNode(node))
        {
            if (node.ObjectType == RuleObjectType.Element)
            {
                AddPath(node);
            }
            else if (IsDollarFunction(node))
            {
                var name = node.Token;
                var f = new DollarFunctionDependency { Name = name };
                // Nested calls are also added to the top function, not to the call that encloses
                // them.
                Top.Functions.Add(f);
                Stack.Push(f);
            }
        }
    }

    DollarFunctionDependency AddFunction(string name)
    {
        DollarFunctionDependency dependency = null;
        if (Functions.Contains(name))
        {
            dependency = Functions[name];
        }
        else
        {
            dependency = new DollarFunctionDependency { Name = name };
            Functions.Add(dependency);
        }

        return dependency;
    }

    bool IsDollarFunction(AeExpression node)
    {
        return node.ObjectType == RuleObjectType.Function && node.Token.StartsWith("$");
    }

    void AddPath(AeExpression node)
    {
        var dependency = Stack.Count > 0 ? Stack.Peek() : null;
        // Element reads outside any $-function call are not recorded.
        if (dependency == null)
        {
            return;
        }

        if (node.Path != null && node.Path.IsElement)
        {
            dependency.Elements.AddIfNotPresent(node.Path);
        }
    }

    public override void Function(AeFunction node)
    {
        // The stack is popped only for $-function calls, matching the push done in Identifier.
        if (!IsDollarFunction(node.Left))
        {
            return;
        }

        Stack.Pop();
    }
}
