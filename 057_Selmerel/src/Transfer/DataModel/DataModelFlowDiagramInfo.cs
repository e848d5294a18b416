/*
 * A named flow diagram view that also serves as a data model view. It carries display flags and
 * view options that get persisted, while the view name is read from the diagram's Name and is kept
 * out of XML serialization.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Selmerel.Transfer.DataModel
{
    public class DataModelFlowDiagramInfo : FlowDiagramView, IDataModelView
    {
        public DataModelFlowDiagramInfo()
        {
        }

        public DataModelFlowDiagramInfo(string name)
            : base(name)
        {
        }

        [XmlIgnore]
        public string ViewName => Name;

        public bool ShowAliases { get; set; }

        public bool ShowVerbs { get; set; }

        public DataModelViewMode DataModelViewMode { get; set; }

        public bool ShowDataTypes { get; set; }

        public DataModelViewOptions ViewOptions { get; set; } = new DataModelViewOptions();

        public IEnumerable<string> ActionNames => Actions.Select(action => action.Name);

        public FlowDocumentRelationshipList GetRelationships(FlowDocumentRelationshipList relationships)
        {
            // Narrows the given relationships to those tied to this diagram's action names.
            return relationships.GetAllForActions(ActionNames.ToList()).ToList<FlowDocumentRelationshipList>();
        }
    }
}
