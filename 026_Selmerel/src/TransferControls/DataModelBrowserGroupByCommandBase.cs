/*
 * Checkable commands that switch how the data model browser tree groups its nodes. Each concrete
 * subclass supplies one grouping through Group. Perform writes that value to the tree's
 * NodesGroupBy, and Checked reports whether the tree currently uses it, so exactly the active
 * option appears checked. Subclasses override Checked to read the tree through null-conditional
 * access, and the entity-type option adds an extra condition.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public abstract class DataModelBrowserSetGroupBy : DataModelBrowserCommandBase
    {
        /// <summary>
        /// The grouping value this command applies and compares against.
        /// </summary>
        protected abstract ModelBrowserBaseTreeWPF.GroupBy Group { get; }

        protected DataModelBrowserSetGroupBy()
        {
            // The placeholder icon set here is replaced by each subclass constructor, which runs
            // after this one.
            var image = IconManager.MissingIconImage;
            ToolbarImage = image;
            MenuImage = image;
            // Lets the menu and toolbar show the check state from Checked.
            IsCheckable = true;
        }

        public override bool Checked
        {
            get
            {
                if (DataModelView != null)
                {
                    // A null tree yields a null grouping, which never equals Group.
                    return Group == BrowserBaseControl.Tree?.NodesGroupBy;
                }
                else
                    return false;
            }
        }

        public override bool PopupEnabled
        {
            get
            {
                // Only the browser control is required here; no view or selection is needed.
                if (BrowserBaseControl == null)
                    return false;
                return true;
            }
        }

        protected override void Perform()
        {
            // Writing the tree property performs the regrouping; this command does no other work.
            BrowserBaseControl.Tree.NodesGroupBy = Group;
        }
    }

    public class DataModelBrowserGroupByAlphabetical : DataModelBrowserSetGroupBy
    {
        public DataModelBrowserGroupByAlphabetical()
        {
            Descriptor = Localizable.Commands.DatamodelBrowserGroupByAlphabetical;
            var image = IconManager.GetImage(Localizable.Images.GroupAlphabetically);
            ToolbarImage = image;
            MenuImage = image;
        }

        public override bool Checked
        {
            // Null-conditional access lets a missing browser control or tree read as unchecked
            // instead of throwing.
            get => DataModelView != null &&
                BrowserBaseControl?.Tree?.NodesGroupBy == ModelBrowserBaseTreeWPF
                            .GroupBy.Alphabetical;
        }

        protected override ModelBrowserBaseTreeWPF.GroupBy Group => ModelBrowserBaseTreeWPF.GroupBy.Alphabetical;
    }

    public class DataModelBrowserGroupByType : DataModelBrowserSetGroupBy
    {
        public DataModelBrowserGroupByType()
        {
            Descriptor = Localizable.Commands.DatamodelBrowserGroupByType;
            var image = IconManager.GetImage(Localizable.Images.GroupByType);
            ToolbarImage = image;
            MenuImage = image;
        }

        public override bool Checked
        {
            get
            {
                if (DataModelView != null)
                {
                    // Grouping by type shows as checked only when the selected action is not an
                    // aggregate wizard item. With no selected action, the is-test is false, so it
                    // stays checked.
                    if (BrowserBaseControl?.Tree?.NodesGroupBy == ModelBrowserBaseTreeWPF.GroupBy.EntityType)
                    {
                        return !(SelectedAction?.ItemData is DataModelItemAggregateWizard);
                    }

                }
                return false;
            }
        }

        protected override ModelBrowserBaseTreeWPF.GroupBy Group => ModelBrowserBaseTreeWPF.GroupBy.EntityType;
    }

    public class DataModelBrowserGroupBySchema : DataModelBrowserSetGroupBy
    {
        public DataModelBrowserGroupBySchema()
        {
            Descriptor = Localizable.Commands.DatamodelBrowserGroupBySchema;
            var image = IconManager.GetImage(Localizable.Images.GroupBySchema);
            ToolbarImage = image;
            MenuImage = image;
        }

        public override bool Checked
        {
            // Same pattern as the alphabetical option, compared against schema grouping.
            get => DataModelView != null &&
                BrowserBaseControl?.Tree?.NodesGroupBy == ModelBrowserBaseTreeWPF
                        .GroupBy.Schema;
        }

        protected override ModelBrowserBaseTreeWPF.GroupBy Group => ModelBrowserBaseTreeWPF.GroupBy.Schema;
    }
}
