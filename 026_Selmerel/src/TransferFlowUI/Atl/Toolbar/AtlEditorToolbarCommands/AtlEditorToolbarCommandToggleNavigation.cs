/*
 * Adds a checkable toolbar command that toggles the editor's navigation mode. It is enabled
 * whenever an editor exists and is enabled.
 */
using Selmerel.Localization;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlEditorToolbarCommands;
public class AtlEditorToolbarCommandToggleNavigation : AtlEditorToolbarCommandBase
    {
        public AtlEditorToolbarCommandToggleNavigation()
        {
            Name = "ToggleNavigation";
            Descriptor = Localizable.Commands.DataprepEditorCommandToggleNavigation;
            var image = GetImage(Localizable.Images.AtlEditorToolbarIconNavigation);
            ToolbarImage = MenuImage = image;
            IsCheckable = true;
        }

        /// <summary>
        /// Checked also requires Enabled, so a disabled editor shows the button unchecked even
        /// while navigation is on.
        /// </summary>
        public override bool Checked => Enabled && Editor != null && Editor.IsNavigationOn;

        public override bool Enabled => Editor != null && Editor.IsEnabled;

        protected override void Perform()
        {
            Editor?.ToggleNavigation();
        }
    }
