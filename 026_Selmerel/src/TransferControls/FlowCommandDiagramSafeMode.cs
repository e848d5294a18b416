using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Checkable command that flips the safe-mode flag of the flow document shown in the active
    /// dataflow view.
    /// </summary>
    public class FlowCommandDiagramSafeMode : DataflowCommandBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FlowCommandDiagramSafeMode"/> class.
        /// </summary>
        public FlowCommandDiagramSafeMode()
        {
            Descriptor = Localizable.Commands.FlowCommandDiagramSafeMode;

            var image = IconManager.GetImage(Localizable.Images.SafeMode);
            ToolbarImage = image;
            MenuImage = image;
            IsCheckable = true;
        }

        /// <summary>
        /// Gets a value indicating whether the command is currently checked.
        /// </summary>
        public override bool Checked => Enabled && FlowDocument.SafeMode;

        /// <summary>
        /// Gets a value indicating whether the command is currently enabled.
        /// </summary>
        public override bool Enabled => base.Enabled && DataflowView.FlowDocument != null;

        /// <summary>
        /// Performs the command.
        /// </summary>
        protected override void Perform()
        {
            // Flips the current value, so each invocation alternates the mode; Enabled guarantees
            // a flow document exists here.
            DataflowView.FlowDocument.SafeMode = !DataflowView.FlowDocument.SafeMode;
        }
    }
}
