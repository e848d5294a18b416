/*
 * Presents a data model document to the debugger as four read-through properties: actions,
 * relationships, database info and domains.
 */
using System.Diagnostics;

namespace Selmerel.Transfer
{
    public class DataModelDocumentDebugView
    {
        /// <summary>
        /// Hidden so the debugger shows only the properties below, not the whole wrapped document.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly DataModelDocument DataModel;

        /// <summary>
        /// Takes the inspected document, the constructor shape a debugger type proxy needs.
        /// </summary>
        public DataModelDocumentDebugView(DataModelDocument dataModel)
        {
            DataModel = dataModel;
        }

        public FlowDocumentActionList                   Actions
        {
            get { return DataModel.Actions; }
        }

        public FlowDocumentRelationshipList             Relationships
        {
            get { return DataModel.Relationships; }
        }

        public Selmerel.Core.DatabaseInfo                 DbInfo
        {
            get { return DataModel.DbInfo; }
        }

        public DomainList                               Domains
        {
            get { return DataModel.Domains; }
        }
    }
}
