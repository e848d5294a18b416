/*
 * A serializable description of one flow diagram: its action views, document bounds, scroll
 * position, scale, mapping mode and display flags. The XmlInclude lets XmlSerializer handle
 * DataModelFlowDiagramInfo instances through this base type. FlowDiagramInfoList is a named list
 * of these diagrams.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Transfer.DataModel;

namespace Selmerel.Transfer
{
    [Serializable]
    [XmlInclude(typeof(DataModelFlowDiagramInfo))]
    public class FlowDiagramInfo : NamedBase
    {
        public readonly ActionViewInfoList    Actions = new ActionViewInfoList();
        public          RectangleF            DocumentBounds;
        public          PointF                DocumentPosition;
        public          float                 DocumentScale;
        public          MappingMode           MappingMode;
        public          bool                  UseMessages;
        public          bool                  IsSelected;
        public          bool                  UseOrthogonalLinks;
    }

    public class FlowDiagramInfoList : NamedObjectList<FlowDiagramInfo>
    {
    }
}
