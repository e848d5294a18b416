/*
 * Wizard page for the vector embedding connection. Moving forward needs the base checks first, and
 * the editor control's CanMoveNext() runs only if those pass.
 */
using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(Title = "Vector Embedding Connection", Tooltip = "Specify your Vector Embedding Method.")]
	public class WizardPageVectorEmbeddingConnection : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(VectorEmbeddingConnectionControlWpf);
		public override bool CanMoveNext
		{
			get
			{
				if (!base.CanMoveNext)
					return false;
				return (editorControl as VectorEmbeddingConnectionControlWpf).CanMoveNext();
			}
		}
	}
}
