/*
 * Toolbar and popup commands that move the selected field of a parameters editor up or down. Each
 * command reads the editor from ParametersEditorControl, which must be assigned before use; while
 * it is null the commands stay disabled and Perform does nothing. Both share the base category and
 * popup behaviour, and each concrete class replaces the base transfer icon with an arrow.
 */
using Selmerel.Controls;
using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.BaseControls.IDE
{
    public abstract class ParametersCommandMoveElementBase : CommandBaseWPF
    {
        public ParametersCommandMoveElementBase()
        {
            Category = "ParametersCommand";
            MenuImage = ToolbarImage = IconManager.GetImage(Images.Transfer16);
        }

        /// <summary>
        /// Popup availability follows Enabled, so each subclass's CanMove check also governs the
        /// context menu.
        /// </summary>
        public override bool PopupEnabled => Enabled;

        public ParametersEditorControlWPF ParametersEditorControl { get; set; }
    }

    public class ParametersCommandMoveElementDown : ParametersCommandMoveElementBase
    {
        public ParametersCommandMoveElementDown()
        {
            Descriptor = Commands.MetaTreeCommandMoveElementDown;
            MenuImage = ToolbarImage = IconManager.GetImage(Images.DownArrow16);
        }

        public override bool Enabled => ParametersEditorControl?.CanMove() ?? false;

        protected override void Perform()
        {
            ParametersEditorControl?.MoveFieldDown();
        }
    }

    public class ParametersCommandMoveElementUp : ParametersCommandMoveElementBase
    {
        public ParametersCommandMoveElementUp()
        {
            Descriptor = Commands.MetaTreeCommandMoveElementUp;
            MenuImage = ToolbarImage = IconManager.GetImage(Images.UpArrow16);
        }

        public override bool Enabled => ParametersEditorControl?.CanMove() ?? false;

        protected override void Perform()
        {
            ParametersEditorControl?.MoveFieldUp();
        }
    }
}
