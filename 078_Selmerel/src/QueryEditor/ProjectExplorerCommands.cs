/*
 * Four Project Explorer commands turn the data validation and data profiling flags on dataflow
 * destination items on or off, with one command for each flag and direction. Each constructor sets
 * the command's descriptor and a shared menu and toolbar image. Each command also supplies a fixed
 * success message and overrides OnItemAction to write one boolean onto the destination item it is
 * given. All four derive from the same base, so enabling and disabling differ only in the value
 * written.
 */
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Versioning;
using Selmerel.WindowsControls;
using Selmerel.Core;


using Selmerel.Transfer.Dataflow;




using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
    internal class ProjectExplorerCommandEnableDataValidation : ProjectExplorerCommandDisableFeatureBase
    {
        public ProjectExplorerCommandEnableDataValidation()
        {
            Descriptor = Localizable.Commands.ProjectExplorerCommandEnableDataValidation;

            // The chained assignment gives the menu and toolbar the same EnableDepTree image; the
            // disable commands below use DisableDepTree instead.
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.EnableDepTree);
            IsAsync = true;
        }

        /// <summary>
        /// This message is fixed English text, while the descriptor comes from Localizable.
        /// </summary>
        protected override string SuccessMessage => "Data Validation has been enabled for destination items.";

        /// <summary>
        /// Only the validation flag is written; the profiling flag on the same item is left as it
        /// was.
        /// </summary>
        protected override void OnItemAction(DataflowItemDataDestination destinationItemData)
        {
            destinationItemData.IsDataValidationEnabled = true;
        }
    }

    internal class ProjectExplorerCommandEnableDataProfiling : ProjectExplorerCommandDisableFeatureBase
    {
        public ProjectExplorerCommandEnableDataProfiling()
        {
            Descriptor = Localizable.Commands.ProjectExplorerCommandEnableDataProfiling;

            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.EnableDepTree);
            IsAsync = true;
        }

        protected override string SuccessMessage => "Data Profiling has been enabled for destination items.";

        /// <summary>
        /// This mirrors the validation command but writes the profiling flag, leaving validation
        /// untouched.
        /// </summary>
        protected override void OnItemAction(DataflowItemDataDestination destinationItemData)
        {
            destinationItemData.IsDataProfilingEnabled = true;
        }
    }

    internal class ProjectExplorerCommandDisableDataValidation : ProjectExplorerCommandDisableFeatureBase
    {
        public ProjectExplorerCommandDisableDataValidation()
        {
            Descriptor = Localizable.Commands.ProjectExplorerCommandDisableDataValidation;

            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.DisableDepTree);
            IsAsync = true;
        }

        protected override string SuccessMessage => "Data Validation has been disabled for destination items.";

        /// <summary>
        /// It writes false, so running it on an item that is already disabled leaves the item
        /// unchanged.
        /// </summary>
        protected override void OnItemAction(DataflowItemDataDestination destinationItemData)
        {
            destinationItemData.IsDataValidationEnabled = false;
        }
    }

    internal class ProjectExplorerCommandDisableDataProfiling : ProjectExplorerCommandDisableFeatureBase
    {
        public ProjectExplorerCommandDisableDataProfiling()
        {
            Descriptor = Localizable.Commands.ProjectExplorerCommandDisableDataProfiling;

            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.DisableDepTree);
            IsAsync = true;
        }

        protected override string SuccessMessage => "Data Profiling has been disabled for destination items.";

        protected override void OnItemAction(DataflowItemDataDestination destinationItemData)
        {
            destinationItemData.IsDataProfilingEnabled = false;
        }
    }
}
