/*
 * Adds a script panel toolbar command that copies the dataprep editor's whole script text to the
 * Windows clipboard, with trailing whitespace trimmed off.
 */
using System.Runtime.InteropServices;
using System.Windows;
using Selmerel.Localization;
using Selmerel.TransferFlowUI.Atl.DataPrepPropertyControl.ToolBarCommands;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepScriptPanel.ToolBarCommands;
public class CopyScriptToClipboardPanelCommand : CommandPropertiesToolBarCommandBase
    {
        public CopyScriptToClipboardPanelCommand()
        {
            Descriptor = Localizable.Commands.CopyScriptTextToClipBoardFromScriptPanel;
            var image = IconManager.GetImage("DataPrepEditorIconCopy");
            ToolbarImage = MenuImage = image;
            IsAsync = false;
        }

        /// <summary>
        /// This needs a dataprep document window as well as at least one UI command, because
        /// Perform reads DocumentWindowDataprep without a null check.
        /// </summary>
        public override bool Enabled => Controller?.UICommandList.Count > 0 && DocumentWindowDataprep!=null;

        protected override void Perform()
        {
            // Clipboard.SetText can throw COMException when another process holds the clipboard.
            // That exception is swallowed, so a failed copy ends with no visible effect.
            try
            {
                Clipboard.SetText(DocumentWindowDataprep.AtlEditorManager.Editor.Text.TrimEnd());
            }
            catch (COMException)
            {
                
            }
        }
    }
