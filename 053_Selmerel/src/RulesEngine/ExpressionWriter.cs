/*
 * Turns a parsed expression tree back into source text using a stack of text fragments. Each visit
 * method expects the fragments of its child nodes to be on the stack already. It pops them and
 * pushes one combined fragment, so once the whole tree is visited the top of the stack is the text
 * of the root, read through ExpressionText.
 */
using System.Collections.Generic;

namespace Selmerel.RulesEngine
{
    public class ExpressionWriter : AeVisitorBase
    {
        protected readonly Stack<string> ExpressionStack = new Stack<string>();
        /// <summary>
        /// Null when nothing has been written yet.
        /// </summary>
        public string ExpressionText => ExpressionStack.Count == 0 ? null : ExpressionStack.Peek();

        protected override void RunVisitor(AlBase expr)
        {
            expr.Accept(this);
        }

        public override void BinaryOP(AeBinaryOp node)
        {
            // The right operand was pushed last, so it is popped first; for a + b the stack holds
            // "a" then "b", and the result is "a + b".
            string right = ExpressionStack.Pop();
            string left = ExpressionStack.Pop();
            ExpressionStack.Push($"{left} {node.Token} {right}");
        }

        public override void Constant(AeConstant node)
        {
            ExpressionStack.Push(node.Token);
        }

        public override void MemberAccess(AeMemberAccess node)
        {
            string right = ExpressionStack.Pop();
            string left = ExpressionStack.Pop();
            // No spaces are added around the member token, unlike BinaryOP.
            ExpressionStack.Push(left + node.Token + right);
        }

        public override void Indexer(AeIndexer node)
        {
            string right = ExpressionStack.Pop();
            ExpressionStack.Push("[" + right + "]");
        }

        protected string[] PopArgs(AeFunction node)
        {
            string[] args = new string[node.Args.Nodes.Count];
            for (int idx = 0; idx < node.Args.Nodes.Count; idx++)
            {
                args[idx] = ExpressionStack.Pop();
            }
            // The pops come out last argument first, so reversing restores call order: for f(x, y)
            // the pops give y, x and the array becomes x, y.
            System.Array.Reverse(args);
            return args;
        }

        public override void Function(AeFunction node)
        {
            var name = node.Left.Token;

            if (node.Args.Nodes.Count == 0)
            {
                ExpressionStack.Push(name + "()");
                return;
            }

            var args = PopArgs(node);
            string argsClause = string.Empty;
            foreach (string arg in args)
            {
                if (argsClause.Length != 0)
                {
                    argsClause += ", ";
                }
                argsClause += arg;
            }
            
            ExpressionStack.Push(name + "(" + argsClause + ")");
        }

        public override void InClause(AeInClause node)
        {
            string wholeClause = ExpressionStack.Pop();
            string clause = node.IsNot ? " notin " : " in ";
            // The list fragment is on top and the tested value lies under it. With value a and
            // list 1, 2 the result is "a  in  (1, 2)", with two spaces on each side of the keyword
            // because the keyword string carries its own spaces.
            ExpressionStack.Push($"{ExpressionStack.Pop()} {clause} ({wholeClause})");
        }

        public override void Identifier(AeIdentifier node)
        {
            if (node.ObjectType == RuleObjectType.Function)
            {
                // A function's name identifier pushes nothing, because Function reads the name
                // from node.Left.Token, so the stack holds only the arguments.
                return;
            }

            ExpressionStack.Push(node.ExpressionText);
        }

        public override void Parentheses(AeParentheses tree)
        {
            ExpressionStack.Push("(" + ExpressionStack.Pop() + ")");
        }

        public override void UnaryOp(AeUnaryOp node)
        {
            ExpressionStack.Push(node.Token + ExpressionStack.Pop());
        }
    }
}
