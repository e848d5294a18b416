/*
 * Lets the wizard leave the table-picking page only when the base check passes and the
 * DataflowPickDvTableWPF editor approves.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
		[PageProperties(ImageName = "PickTablePage", Title = "Pick Table", Tooltip = "Pick table.")]
        public class WizardPageDataflowPickDvTableWPF : WizardPageFlowBaseWPF
		{
			protected override Type EditorControlType => typeof(DataflowPickDvTableWPF);

			public override bool CanMoveNext
			{
				get
				{
					if (!base.CanMoveNext)
						return false;

					// An editor that is missing or of another type makes the page refuse to
					// advance instead of throwing.
					var control = editorControl as DataflowPickDvTableWPF;
					if (control == null)
						return false;

					return control.CanMoveNext();
				}
			}
		}
}
