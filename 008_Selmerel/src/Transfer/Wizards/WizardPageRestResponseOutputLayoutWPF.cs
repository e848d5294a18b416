/*
 * Output layout page for REST responses that keeps the REST publishing layout base behaviour and
 * only swaps in RestResponseOutputLayoutEditorWPF as its editor.
 */
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer;
using System;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "", Title = "Output Layout", Tooltip = "Output Layout")]
	public class WizardPageRestResponseOutputLayoutWPF : WizardPageRestPublishingLayoutBaseWPF
	{
		protected override Type EditorControlType => typeof(RestResponseOutputLayoutEditorWPF);

		/// <summary>
		/// Yields null when the editor is missing or of another type.
		/// </summary>
		private RestResponseOutputLayoutEditorWPF RestResponseOutputLayoutEditorWpf => editorControl as RestResponseOutputLayoutEditorWPF;
	}
}
