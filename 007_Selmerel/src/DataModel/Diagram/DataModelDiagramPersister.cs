/*
 * Stores and restores a data-model diagram's layout as an XML string in the model's VisualInfo
 * property. Saving reads the view's scale and position, the document's display flags and bounds,
 * and each node's and link's VisualInfo into a DataModelInfo, then serializes it. Restoring
 * deserializes that string and copies entries back onto nodes and links found by name. Restoring
 * then recomputes the document bounds and sets the scroll position last.
 */
using System;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Persistence;
using System.Xml.Serialization;
using System.IO;
using System.Drawing;

namespace Selmerel.DataModel.Diagram
{
    public class DataModelDiagramPersister
    {
        public void SaveModelInfo(DiagramViewDataModel view,DbDataModel model)
        {
            DataModelInfo modelInfo = new DataModelInfo();
            // The view's document must be a DiagramDocumentDataModel; otherwise the as-cast yields
            // null and the next line throws.
            DiagramDocumentDataModel document = view.Document as DiagramDocumentDataModel;
            // Bounds are taken from the layout as it is now, not from any previously stored value.
            modelInfo.DocumentBounds = document.ComputeBounds();
            modelInfo.ShowDataTypes = document.ShowDataTypes;
            modelInfo.ShowLabels = document.ShowLabels;
            modelInfo.DocumentScale = view.DocScale;
            modelInfo.DocumentPosition = view.DocPosition;
            SaveObjectInfo(modelInfo, document);
            SaveRelationshipInfo(modelInfo, document);
            // The serialized XML replaces whatever VisualInfo the model held before.
            SetModelInfo(model, modelInfo);
        }


        private void SetModelInfo(DbDataModel model, DataModelInfo modelInfo)
        {
            XmlSerializer ser = new XmlSerializer(typeof(DataModelInfo));
            StringWriter writer = new StringWriter();
            ser.Serialize(writer, modelInfo);
            model.VisualInfo = writer.ToString();
        }


        /// <summary>
        /// Each entry is found again by its Name on restore; for relationships that name is the
        /// parent alias given to the VisualInfoRelationship constructor.
        /// </summary>
        private void SaveRelationshipInfo(DataModelInfo modelInfo,DiagramDocumentDataModel document )
        {
            foreach (DataModelRelationshipLink link in document.DataModelRelationships)
            {
                modelInfo.RelationshpInfoList.Add(link.VisualInfo);
            }
        }

        /// <summary>
        /// Node entries are matched back on restore against node.Text, so a renamed node loses its
        /// saved layout.
        /// </summary>
        private void SaveObjectInfo(DataModelInfo modelInfo, DiagramDocumentDataModel document)
        {
            foreach (DataModelObjectNode node in document.DataModelObjects)
            {
                modelInfo.ObjectInfoList.Add(node.VisualInfo);
            }
        }

        public void RestoreModelInfo(DiagramViewDataModel view, DbDataModel model)
        {
            // A null result, from an empty or unreadable VisualInfo, leaves the view exactly as it
            // was.
            DataModelInfo modelInfo = GetModelInfo(model);
            if (modelInfo == null)
                return;
            view.DocScale = modelInfo.DocumentScale;
            (view.Document as DiagramDocumentDataModel).ShowDataTypes = modelInfo.ShowDataTypes;
            (view.Document as DiagramDocumentDataModel).ShowLabels = modelInfo.ShowLabels;
            // Objects are restored before relationships, and both before the bounds are
            // recomputed, so the new bounds cover the restored positions.
            RestoreObjectInfo(modelInfo, view);
            RestoreRelationshipInfo(modelInfo, view);
            view.Document.Bounds = view.Document.ComputeBounds();
            // The position is set after the bounds are recomputed, so it is applied against the
            // restored extent.
            view.DocPosition = modelInfo.DocumentPosition;
        }

        private void RestoreObjectInfo(DataModelInfo modelInfo, DiagramViewDataModel view)
        {
            foreach (DataModelObjectNode node in view.DataModelDocument.DataModelObjects)
            {
                // Nodes with no saved entry, such as tables added after the last save, keep their
                // current layout.
                if (modelInfo.ObjectInfoList.Contains(node.Text))
                {
                    node.VisualInfo = modelInfo.ObjectInfoList[node.Text];
                }
            }
        }

        private void RestoreRelationshipInfo(DataModelInfo modelInfo, DiagramViewDataModel view)
        {
            foreach (DataModelRelationshipLink link in view.DataModelDocument.DataModelRelationships)
            {
                // Links with no Relationship are skipped, because their lookup key is the
                // relationship's parent alias.
                if (link.Relationship != null && modelInfo.RelationshpInfoList.Contains(link.Relationship.ParentAlias))
                {
                    link.VisualInfo = modelInfo.RelationshpInfoList[link.Relationship.ParentAlias];
                }
            }
        }

        private DataModelInfo GetModelInfo(DbDataModel model)
        {
            XmlSerializer ser = new XmlSerializer(typeof(DataModelInfo));
            try
            {
                // The empty check returns null before the serializer is used.
                if (string.IsNullOrEmpty(model.VisualInfo))
                    return null;
                StringReader reader = new StringReader(model.VisualInfo);
                return (DataModelInfo)ser.Deserialize(reader);
            }
            catch
            {
                // Any deserialization error is swallowed and treated as "no saved layout".
                return null;
            }
        }
    }

    [Serializable]
    public class DataModelInfo
    {
        /// <summary>
        /// The list is get-only and created with the object, so callers add entries instead of
        /// replacing the list.
        /// </summary>
        public NamedObjectList<VisualInfoObject> ObjectInfoList
        {
            get;
        } = new NamedObjectList<VisualInfoObject>();

        public NamedObjectList<VisualInfoRelationship> RelationshpInfoList
        {
            get;
        } = new NamedObjectList<VisualInfoRelationship>();
        public RectangleF DocumentBounds;

        public PointF DocumentPosition;

        public float DocumentScale;

        public bool ShowDataTypes;

        public bool ShowLabels;
    }

    public class VisualInfoObject: VisualInfoShapeBase
    {
        [XmlAttribute()]
        public bool IsAttributeExpanded;
        [XmlAttribute()]
        public bool IsExpanded;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create instances while reading.
        /// </summary>
        public VisualInfoObject()
        {
        }

        public VisualInfoObject(string name, RectangleF bounds,bool isExpanded,bool isAttributeExpanded)
            :base(name,bounds)
        {
            IsExpanded = isExpanded;
            IsAttributeExpanded = isAttributeExpanded;
        }
    }

    public class VisualInfoRelationship : VisualInfoLineBase
    {
        public VisualInfoRelationship()
        {

        }
        public VisualInfoRelationship( string parentAlias, System.Drawing.Point[] points)
            :base(points)
        {
            // The parent alias becomes the entry's name, which is the key RestoreRelationshipInfo
            // looks up.
            Name = parentAlias;
        }
    }
}
