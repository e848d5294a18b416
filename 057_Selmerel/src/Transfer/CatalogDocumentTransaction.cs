/*
 * Groups the item-level changes of one edit on a catalog document. Undo is delegated to the item
 * list's own toggle.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class CatalogDocumentTransaction : DocumentTransactionBase
    {
        public TransactionItemList Items { get; } = new();

        public CatalogDocumentTransaction()
        {
        }

        public CatalogDocumentTransaction(string description)
        {
            this.Description = description;
        }

        public override void ToggleForUndo()
        {
            Items.ToggleForUndo();
        }

        public override string BuildText()
        {
            // With zero items or more than one, returns the generic text. Only a single item shows
            // its value's text.
            if (Items.Count != 1)
            {
                return "Multiple Items";
            }

            return Items[0].Value.ToString();
        }
    }
}
