/*
 * Groups edits made to a flow document from a grid mapping layout under one
 * FlowDocumentTransaction opened at construction. Detached lookup actions are added under that
 * transaction. Commit publishes it to the document's observers. Undo publishes it and then has the
 * document's undo manager undo. Both end the transaction, so each instance covers a single editing
 * session.
 */
using System.Text;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public class GridMappingLayoutUiSupport : DisposableBase
    {
        public GridMappingLayoutUiSupport(FlowDocument document)
        {
            Document = document;
            Transaction = new FlowDocumentTransaction();
        }

        public FlowDocument Document { get; }

        private FlowDocumentTransaction Transaction { get; set; }

        /// <summary>
        /// A second call finds no transaction and publishes nothing.
        /// </summary>
        public void Commit()
        {
            if (Transaction != null)
            {
                Document.NotifyObservers(Transaction);
            }

            Transaction = null;
        }

        public void UpdateAction(FlowDocumentItemAction action)
        {
        }

        public void Undo()
        {
            if (Transaction == null)
            {
                return;
            }

            // The pending transaction is published first, then the document's undo manager undoes
            // its top entry.
            Document.NotifyObservers(Transaction);
            Document.UndoManager.Undo();
            Transaction = null;
        }

        public FlowDocumentItemAction CreateDbLookup(BaseField field)
        {
            return CreateDetachedAction(field, "DBLookup");
        }

        public FlowDocumentItemAction CreateListLookup(BaseField field)
        {
            return CreateDetachedAction(field, "ListLookup");
        }

        public FlowDocumentItemAction CreateSqlLookup(BaseField field)
        {
            return CreateDetachedAction(field, "SQLLookup");
        }

        public FlowDocumentItemAction CreateFileLookup(BaseField field)
        {
            return CreateDetachedAction(field, "FileLookup");
        }

        /// <summary>
        /// The template name selects the lookup kind. The action is named after the field, marked
        /// Detached and recorded in the pending transaction.
        /// </summary>
        private FlowDocumentItemAction CreateDetachedAction(BaseField field, string templateName)
        {
            var action = new FlowDocumentItemAction(templateName, field.Name) { SourceActionRole = FlowActionRole.Detached };

            Document.AddAction(action, Transaction);
            return action;
        }

        /// <summary>
        /// Produces a call of the form $ActionName(FieldName); for example, action Lookup1 and
        /// field Id give $Lookup1(Id). Returns null when the action isn't detached or has no
        /// detached parameters. ItemData must implement ISupportsDetached, or the cast throws.
        /// </summary>
        public string GetDetachedCall(FlowDocumentItemAction action, BaseField field)
        {
            if (!action.IsDetached)
            {
                return null;
            }

            var objParameters = (ISupportsDetached)action.ItemData;

            if (objParameters.DetachedParameters.Length == 0) //property doesn't have any parameters
            {
                return null;
            }

            var sb = new StringBuilder();

            sb.Append("$");
            sb.Append(action.Name);
            sb.Append("(");
            sb.Append(field.Name);
            sb.Append(")");

            return sb.ToString();
        }
    }
}
