/*
 * Holds how one action appears in a diagram view: its name, node bounds, visibility and the id of
 * the action it shows. It is the item type kept in ActionViewInfoList.
 */
using Selmerel.Core;
using System;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    [Serializable]
    public class ActionViewInfo : FlowDocumentItemObject, INamed
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to rebuild instances.
        /// </summary>
        public ActionViewInfo() { }

        public ActionViewInfo(ActionProperties action)
        {
            Name = action.Name;
            BoundsInfo = new NodeBoundsInfo(action.NodeBounds);
            IsVisible = true;
            ActionId = action.UniqueId;
        }

        public NodeBoundsInfo BoundsInfo { get; set; }
        public bool IsVisible { get; set; }

        public IdRef ActionId { get; set; } = new IdRef();

        #region INamed Members

        public string Name { get; set; }

        #endregion

        public override string ToString()
        {
            return Name;
        }
    }
}
