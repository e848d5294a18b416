/*
 * Checkable toolbar command that switches the tree to the list ordered by action name.
 */
using System.Windows.Forms;
using Selmerel.IDE;

using Selmerel.BaseControls.IDE;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Localization;

namespace Selmerel.WindowsControls.ScheduleUI
{
    class PathInfoReplacementCommandsSwitchModeToListView : PathInfoReplacementCommandsBase
    {
        public PathInfoReplacementCommandsSwitchModeToListView()
        {
            Descriptor = Localizable.Commands.PathInfoReplacementCommandsSwitchModeToListView;
            IsCheckable = true;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.GroupAlphabetically);
        }

        /// <summary>
        /// Always enabled, overriding the base rule that requires a non-empty CurrentPath.
        /// </summary>
        public override bool Enabled => true;

        /// <summary>
        /// Checked while the control is in ListView mode, the opposite of the grouped command.
        /// </summary>
        public override bool Checked => Control.ViewMode == ParameterInfoReplacementControl.ParameterTreeViewMode.ListView;

        protected override void Perform()
        {
            Control.SwitchModeToListView();
        }
    }
}
