/*
 * Toolbar and menu command, bound to Ctrl+Enter, that starts an asynchronous preview of the
 * current dataprep script, using the same icon in both places.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Dataprep;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.Toolbar
{
	public class AtlEditorToolbarCommandExecuteQuery : AtlToolbarPreviewCommandBase
	{
		public AtlEditorToolbarCommandExecuteQuery()
		{
			Name = "ExecuteQuery";
			Descriptor = Localizable.Commands.AtlScriptCommandPreview;
			var img = IconManager.GetImage("DataPrepScriptPanelPreviewIcon");
			var img2 = img as object;
			ToolbarImage = img;
			MenuImage = img2;

			ShortcutKeys.Add(AKeys.Control | AKeys.Enter);
		}

		public override bool Enabled => ShouldEnable();

		/// <summary>
		/// Requires an enabled editor with a script, non-empty text and at least one AtlRead
		/// command; a null editor makes every check false.
		/// </summary>
		private bool ShouldEnable()
		{
			var editorHasScript = Editor?.AtlManager?.Script != null;
			var scriptIsNotEmpty = !string.IsNullOrEmpty(Editor?.Text);

			var hasReadCommand = Editor?.AtlManager?.Script?.Commands.OfType<AtlRead>().Any() == true;
			var editorIsEnabled = Editor?.IsEnabled == true;

			return editorHasScript && scriptIsNotEmpty && hasReadCommand && editorIsEnabled;
		}

		protected override void ExecuteAsync()
		{
			CurrentDocumentWindow?.PerformAsyncScriptPreview(LogLevelType.Normal);
		}

		protected override void Perform()
		{
			// Starts the preview, then passes false to the script panel's preview/cancel button
			// switch; each call is skipped when no document window is current.
			ExecuteAsync();
			CurrentDocumentWindow?.ScriptPanel?.SwitchPreviewCancelButtonsHandler(false);
		}
	}
}
