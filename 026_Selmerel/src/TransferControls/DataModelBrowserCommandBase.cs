/*
 * Base class for the data model browser commands. It finds the browser control, sets the default
 * enabled rules and maps tree paths to the form that table checks expect. Subclasses read
 * BrowserBaseControl, DataModelView and Table and then override Enabled, PopupEnabled and Perform.
 */
using System;
using System.Linq;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls
{
    public abstract class DataModelBrowserCommandBase : DataModel2CommandBase
    {
        protected DataModelBrowserCommandBase()
        {
            Category = "DatamodelBrowser";
        }
        public IFlowItemData Table { get; set; }

        private ModelBrowserBaseControlWPF _browserBaseControl;
        public ModelBrowserBaseControlWPF BrowserBaseControl
        {
            // If no control was assigned, the lookup runs again on every read and nothing is
            // cached, so a browser window opened later is still found.
            get => _browserBaseControl ?? GetBrowserControl();
            set => _browserBaseControl = value;
        }


        public override bool PopupEnabled
        {
            get
            {
                // A multiple selection hides the popup entry. If Tree is null, the lifted
                // comparison null > 1 is false, so the result is true.
                if (BrowserBaseControl != null)
                    return BrowserBaseControl.Tree?.SelectedItems.Count > 1 ? false : true;
                return true;
            }
        }

        public override bool Enabled
        {
            get
            {
                if (BrowserBaseControl == null || DataModelView == null)
                    return false;

                return true;
            }
        }

        protected virtual ModelBrowserBaseControlWPF GetBrowserControl()
        {
            return IdeManager.Instance.GetDockableWindowInnerControl("DatamodelBrowser") as ModelBrowserBaseControlWPF;
        }

        /// <summary>
        /// When the tree groups by entity type, a three-part path loses its first segment, e.g.
        /// "A.B.C" becomes "B.C". Two-part paths and paths under other groupings pass through
        /// unchanged, apart from the split and rejoin on '.'.
        /// </summary>
        public string ValidatePathByEntityGroupType(string path)
        {
            if (BrowserBaseControl.Tree.NodesGroupBy == ModelBrowserBaseTreeWPF.GroupBy.EntityType)
            {
                var pathList = path.Split('.', StringSplitOptions.None).ToList();

                if (pathList.Count == 3)
                {
                    pathList.RemoveAt(0);
                }

                path = String.Join(".", pathList);
            }

            return path;
        }
    }
}
