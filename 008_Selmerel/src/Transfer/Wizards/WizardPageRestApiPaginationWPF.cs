/*
 * Pagination options page whose CanMoveNext is decided only by the editor's ValidateEx; if the
 * editor is not a PageRestApiPaginationControlWPF the page blocks, and the base checks are not
 * consulted.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "",
					Title = "Pagination Options",
					Tooltip = "Pagination Options")]
	public class WizardPageRestApiPaginationWPF:WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(PageRestApiPaginationControlWPF);

		public override bool CanMoveNext
		{
			get => ValidateEx();
		}
		
		private bool ValidateEx() => editorControl is PageRestApiPaginationControlWPF control && control.ValidateEx();
		
	}
}
