/*
 * Builds the action list for a data model document. A DataModelDocument keeps only the actions
 * whose item data is an entity table. Any other document gets a copy of all its actions. Actions
 * stays null until a non-null document is assigned.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.DataModel;

namespace Selmerel.TransferControls
{
    public class DataModelDocumentActionFilter
    {
        public DataModelDocumentBase Document
        {
            get => _Document;
            set
            {
                // Assigning null is ignored, so the previous document and its Actions stay in
                // place.
                if (value == null)
                    return;

                _Document = value;
                SetupActions();
            }
        }
        
        private DataModelDocumentBase _Document;
        public FlowDocumentActionList Actions { get; private set; }


        private void SetupActions()
        {
            if (Document is DataModelDocument)
            {
                // A new list is built on every assignment, so the document's own list is not
                // changed. The matching action objects are added themselves, not copies.
                Actions = new FlowDocumentActionList();

                foreach (FlowDocumentItemAction action in Document.Actions)
                {
                    if (action.ItemData is DataModelItemDataEntityTable)
                        Actions.Add(action);
                }
            }
            else Actions = Document.Actions.CloneWithXmlSerialization();
        }
    }
}
