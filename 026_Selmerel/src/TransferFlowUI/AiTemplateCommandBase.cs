/*
 * Base for AI template commands. It sets their category and exposes the selected document as a
 * DocumentWindowAiTemplate, or null for any other document.
 */
using Selmerel.IDE;
using Selmerel.IDE.WPF;
using Selmerel.TransferFlowUI.AI;

namespace Selmerel.TransferFlowUI
{
	public class AiTemplateCommandBase : CommandBaseWPF
	{
		public AiTemplateCommandBase()
		{
			Category = "AITemplate";
		}

		public DocumentWindowAiTemplate CurrentWindow => IdeManager.Instance.SelectedDocument as DocumentWindowAiTemplate;
	}
}
