/*
 * Command that clears the output category currently shown in the output control. Its enabled state
 * in menus and toolbars follows whether the control reports a current category, and Perform clears
 * exactly that category.
 */
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class CommandClearOutput : CommandBaseWPF
    {
        /// <summary>
        /// Chains to the parameterless constructor for descriptor and images, then binds the
        /// control, which also serves as the context control.
        /// </summary>
        public CommandClearOutput(BackgroundTaskOutputControlWpf outputControl) : this()
        {
            OutputControl = outputControl;
            ContextControl = OutputControl;
        }

        public CommandClearOutput()
        {
            Category = "Output Control";
            Descriptor = Commands.ProgramOutputClear;
            var image = IconManager.GetImage(Images.ClearAllNotifications);
            MenuImage = image;
            ToolbarImage = image;
        }

        public BackgroundTaskOutputControlWpf OutputControl { get; set; }

        public override bool PopupEnabled
        {
            get
            {
                // OutputControl must be set before this is read; the parameterless constructor
                // leaves it null.
                return OutputControl.GetCurrentCategory() != null;
            }
        }

        public override bool Enabled
        {
            get
            {
                return PopupEnabled;
            }
        }

        protected override void Perform()
        {
            OutputControl.Clear(OutputControl.GetCurrentCategory());
        }
    }
}
