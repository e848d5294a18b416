using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Controls.AI;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Actions.Vectors;
using Selmerel.Transfer.Actions.Vectors.VectorDb;
using Selmerel.Transfer.Actions.Vectors.Codecs;
using Selmerel.Transfer.Actions.Helpers.Vectors;
using Selmerel.Transfer.Actions.Helpers;
using Selmerel.Transfer.Dataflow.Vectors.VectorDb;
using Selmerel.Transfer.Actions.Helpers.Vectors.Codecs;

namespace Selmerel.Transfer.Wizards
{
	/// <summary>
	/// Embedding connection page; the base checks run before the control's own check.
	/// </summary>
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
