using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Controls.AI;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Actions.Helpers.Vectors;
using Selmerel.Transfer.Actions.Helpers.Vectors.VectorDB;
using Selmerel.Transfer.Dataflow.Vectors.VectorDb;
using Selmerel.Transfer.Actions.Vectors.VectorDb;
using Selmerel.Transfer.Actions.Controls.VectorDatabase;

namespace Selmerel.Transfer.Wizards
{
	/// <summary>
	/// Index configuration page, with the same title as the index picker page.
	/// </summary>
	[PageProperties(Title = "Vector Database Pick Index", Tooltip = "Specify your Vector Database Index.")]
	public class WizardPageVectorDbIndex :
		WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(VectorDbIndexConfigurationControlWPF);
		public override bool CanMoveNext => (editorControl as VectorDbIndexConfigurationControlWPF).CanMoveNext();
	}
}
