/*
 * Helpers for commands that work on data model views. Selected entities become ActionViewInfo
 * records, taken either from the diagram selection or from the model browser tree. Each record is
 * marked visible and carries the item's name, id and node bounds. CheckIfViewContainsSelectedNodes
 * tests browser selections against the current view.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Base class to use for view manipulation commands.
    /// </summary>
    public abstract class DataModel2ViewCommandBase : DataModel2CommandBase
    {       
        public override bool Enabled => PopupEnabled;

        /// <summary>
        /// The sequence is lazy and reads the diagram selection only when enumerated; selected
        /// objects whose top-level object is not a node control are skipped.
        /// </summary>
        protected IEnumerable<ActionViewInfo> GetSelectedViewInfos() =>
            DataModelView.Selection.Select(obj => obj.TopLevelObject).OfType<DataModelNodeControl>().Select(
                dataModelNode => new ActionViewInfo
                {
                    Name = dataModelNode.Item.Name,
                    ActionId = dataModelNode.Item.UniqueId,
                    BoundsInfo =  new NodeBoundsInfo(dataModelNode.Item.NodeBounds),
                    IsVisible = true
                });

        protected List<ActionViewInfo> GetSelectedViewInfosFromDataModelBrowser()
        {
            var selectedViewInfosList = new List<ActionViewInfo>();
            // ContextControl must be the browser tree and each selected item must be an
            // EntityNode, or the casts throw.
            foreach (TransferFlowUI.EntityNode entityNode in ((DataModelBrowserTreeGeneralWPF)ContextControl).SelectedItems)
            {
                selectedViewInfosList.Add(new ActionViewInfo
                {
                    Name = entityNode.Action.Name,
                    ActionId = entityNode.Action.UniqueId,
                    BoundsInfo = new NodeBoundsInfo(entityNode.Action.NodeBounds),
                    IsVisible = true
                });
            }

            return selectedViewInfosList;
        }

        protected bool CheckIfViewContainsSelectedNodes()
        {
            // Outside the browser tree, and in the default subject area, the method returns true.
            if (ContextControl is not DataModelBrowserTreeGeneralWPF dataModelBrowserTree)
                return true;

            foreach (BaseControls.TreeViewNode selectedItem in dataModelBrowserTree.SelectedItems)
            {
                if (DataModelDocumentBase.IsDefaultSubjectArea)
                    return true;

                // Items are matched by header text; the first one missing from the selected view
                // returns false, and an empty selection returns true.
                if(!DataModelDocumentBase.Views[DataModelDocumentBase.SelectedView].Contains(selectedItem.HeaderText))
                    return false;
            }

            return true;
        }
    }
}
