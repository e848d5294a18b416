/*
 * Offers diagram-editing operations over the FlowDocument passed to the constructor, covering
 * actions, links, the clipboard, undo and redo, and verification. As shown, every operation
 * returns null or does nothing, so callers must treat each result as possibly null.
 */
using System.Collections.Generic;
using System.Windows;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class DiagramViewController
    {
        private readonly FlowDocument Document;
        public DiagramViewController(FlowDocument document)
        {
            Document = document;
        }

        /// <summary>
        /// Both lists are null rather than empty, so enumerating them throws.
        /// </summary>
        public IEnumerable<DwcUndoRedoItem> UndoItems => null;

        public IEnumerable<DwcUndoRedoItem> RedoItems => null;

        public DwcItemAction GetAction(string action, bool addLayoutInfo)
        {
            return null;
        }

        public DwcItemAction BuildLayout(DwcItemAction action)
        {
            return null;
        }

        public DwcTxn AddAction(string actionTemplateName, DropAction action = DropAction.None, string otherActionName = null)
        {
            return null;
        }

        public DwcTxn RemoveAction(string actionName)
        {
            return null;
        }

        public DwcTxn UpdateAction(DwcItemAction action)
        {
            return null;
        }

        public DwcTxn RenameAction(string newName, string nameBefore)
        {
            return null;
        }

        public DwcTxn UpdateValues(IEnumerable<DwcItemActionValues> actions)
        {
            return null;
        }

        public DwcTxn GetFullDocument()
        {
            return null;
        }

        public DwcTxn AddLInk(DwcItemLinkBase link)
        {
            return null;
        }

        public DwcTxn RemoveLink(DwcItemLinkBase link)
        {
            return null;
        }

        public DwcTxn UpdateLink(DwcItemLinkBase link)
        {
            return null;
        }

        public void Copy(IEnumerable<DwcItemBase> items)
        {
            
        }

        public DwcTxn Cut(IEnumerable<DwcItemBase> items)
        {
            return null;
        }

        public DwcTxn Paste()
        {
            return null;
        }

        /// <summary>
        /// The count defaults to 1 for both Undo and Redo.
        /// </summary>
        public DwcTxn Undo(int itemCount=1)
        {
            return null;
        }

        public DwcTxn Redo(int itemCount=1)
        {
            return null;
        }

        public VerificationMessageList Verify(string action = null)
        {
            return null;
        }
    }
}
