/*
 * Shared base for the replacement commands. Control must be assigned before Enabled, PopupEnabled
 * or Perform is used. Commands are enabled only while CurrentPath is non-empty, and a subclass
 * that does not override Perform throws.
 */
using System;
using System.Windows.Forms;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.SchedulerUI;

namespace Selmerel.WindowsControls.ScheduleUI
{
    class PathInfoReplacementCommandsBase : CommandBase
    {
        public ParameterInfoReplacementControl Control;

        public PathInfoReplacementCommandsBase()
        {
            Category = "PathInfoReaplcementCommands";
        }

        public override bool Enabled => !string.IsNullOrEmpty(Control.CurrentPath);

        public override bool PopupEnabled => Control.ParameterInfoSelected();

        protected override void Perform()
        {
            throw new Exception(Localizable.Messages.TheMethodOrOperationIsNotImplemented.Text);
        }
    }
}
