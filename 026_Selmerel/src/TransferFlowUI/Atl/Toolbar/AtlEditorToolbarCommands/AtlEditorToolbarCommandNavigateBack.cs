/*
 * Adds a toolbar command that steps the editor's navigation back. It is enabled only when an
 * editor exists, navigation is on and the editor can navigate back.
 */
using Selmerel.Localization;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlEditorToolbarCommands;
public class AtlEditorToolbarCommandNavigateBack : AtlEditorToolbarCommandBase
    {
        public AtlEditorToolbarCommandNavigateBack()
        {
            Name = "NavigateBack";
            Descriptor = Localizable.Commands.DataprepEditorCommandNavigateBack;
            var image = GetImage(Localizable.Images.DataPrepEditorToolbarIconNavigateBack);
            ToolbarImage = MenuImage = image;
        }

        public override bool Enabled => Editor != null && Editor.IsNavigationOn && Editor.CanNavigateBack();

        /// <summary>
        /// Perform checks the editor and navigation mode again but does not check CanNavigateBack.
        /// </summary>
        protected override void Perform()
        {
            if (Editor == null)
            {
                return;
            }

            if (Editor.IsNavigationOn)
            {
                Editor.NavigateBack();
            }
        }
    }
