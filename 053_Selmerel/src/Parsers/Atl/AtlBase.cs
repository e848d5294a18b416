/*
 * Abstract base for ATL syntax nodes: it holds the node's editor text range and requires each node
 * to accept a visitor.
 */
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl
{
    public abstract class AtlBase
    {
        public EditorTextRange TextRange { get; protected set; } = EditorTextRange.Empty;
        
        public void SetTextRange(EditorTextRange startRange, EditorTextRange endRange)
        {
            // If one end is null, the other end is used alone; if both are null, a new default
            // range is used instead of Empty.
            TextRange = startRange == null || endRange == null
                ? startRange ?? endRange ?? new EditorTextRange()
                : EditorTextRange.CreateRange(startRange, endRange);
        }
        
        public abstract void Accept(AtlVisitor visitor);
    }
}
