/*
 * Wizard page for configuring a vector database index. Forward navigation is decided only by the
 * editor control's CanMoveNext(), without the base class check.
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
	[PageProperties(Title = "Vector Database Pick Index", Tooltip = "Specify your Vector Database Index.")]
	public class WizardPageVectorDbIndex :
		WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(VectorDbIndexConfigurationControlWPF);
		public override bool CanMoveNext => (editorControl as VectorDbIndexConfigurationControlWPF).CanMoveNext();
	}
}
