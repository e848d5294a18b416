/*
 * Declares a Pick Table page whose ability to advance rests entirely on the
 * DataflowPickTableWriteStrategyWPF editor.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "PickTablePage", Title = "Pick Table", Tooltip = "Pick table.")]
    public class WizardPageDataflowPickTableWriteStrategyWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(DataflowPickTableWriteStrategyWPF);

		/// <summary>
		/// The base CanMoveNext is not consulted here, unlike the sibling pick-table pages.
		/// </summary>
		public override bool CanMoveNext => (editorControl as DataflowPickTableWriteStrategyWPF).CanMoveNext;
	}
}
