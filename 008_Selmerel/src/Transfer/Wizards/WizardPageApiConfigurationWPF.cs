/*
 * Shows a RestEndpointEditorWPF and lets the wizard advance only when both the base check and the
 * editor's own CanMoveNext pass.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using System;
using Selmerel.Controls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "", Title = "API Configuration", Tooltip = "API Configuration")]
	public class WizardPageApiConfigurationWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(RestEndpointEditorWPF);

		/// <summary>
		/// The &amp;&amp; short-circuits, so the editor is consulted only once the base check
		/// passes.
		/// </summary>
		public override bool CanMoveNext => base.CanMoveNext &&
		                                    (editorControl as RestEndpointEditorWPF).CanMoveNext();
	}
}
