/*
 * Wraps a non-generic Stack of expression nodes. GetTop returns null when the stack is empty,
 * while Pop on an empty stack throws InvalidOperationException.
 */
using System;
using System.Collections;

namespace Selmerel.RulesEngine
{
    [Serializable]
    public class ThisStack 
    {
        public AeExpression GetTop()
        {
            return _ThisStack.Count > 0 ? (AeExpression)_ThisStack.Peek() : null;
        }

        public void Clear()
        {
            _ThisStack.Clear();
        }

        public void Push(AeExpression entry)
        {
            _ThisStack.Push(entry);
        }

        public void Pop()
        {
            _ThisStack.Pop();
        }

        public Stack _ThisStack = new Stack();
    }
}
