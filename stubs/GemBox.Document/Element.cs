// Stand-in for the GemBox.Document library (which no registry serves): the element tree of a
// document (paragraphs, tables, their rows and cells, and text runs).
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Document
{
    public enum ElementType
    {
        DocumentModel,
        Paragraph,
        Run,
        Table,
        TableRow,
        TableCell,
    }

    public class Element
    {
        private readonly List<Element> _children = new List<Element>();

        internal Element(ElementType elementType)
        {
            ElementType = elementType;
        }

        public ElementType ElementType { get; }

        internal Element Add(Element child)
        {
            _children.Add(child);
            return child;
        }

        /// <summary>
        /// The child elements (with recursive, all descendants in document order) of the given types, or
        /// of every type when none is given.
        /// </summary>
        public IEnumerable<Element> GetChildElements(bool recursive, params ElementType[] filterElements)
        {
            foreach (var child in _children)
            {
                if (filterElements == null || filterElements.Length == 0 || filterElements.Contains(child.ElementType))
                    yield return child;
                if (recursive)
                {
                    foreach (var descendant in child.GetChildElements(true, filterElements))
                        yield return descendant;
                }
            }
        }
    }

    /// <summary>A stretch of text in a paragraph.</summary>
    public sealed class Run : Element
    {
        internal Run(string text)
            : base(ElementType.Run)
        {
            Text = text;
        }

        public string Text { get; set; }
    }
}
