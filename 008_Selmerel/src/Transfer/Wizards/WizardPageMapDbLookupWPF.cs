/*
 * Shows a DatabaseLookupControlWPF and saves its parameters whenever the wizard checks whether it
 * may leave the page.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Map_Editors;

namespace Selmerel.Transfer.Wizards
{
		[PageProperties(ImageName = "MapPage", Title = "Database Lookup Map Properties", Tooltip = "Database Lookup Map Properties")]
        public class WizardPageMapDbLookupWPF : WizardPageFlowBaseWPF
		{
			protected override Type EditorControlType => typeof(DatabaseLookupControlWPF);

			public override bool CanMoveNext
			{
				get
				{
					// Parameters are saved only after the base check passes, as a side effect of
					// reading this property.
					if (!base.CanMoveNext)
						return false;

					(editorControl as DatabaseLookupControlWPF).SaveParameters();

					return true;
				}
			}
		}
}
