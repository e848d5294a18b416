/*
 * Wizard page where field start positions of a fixed-length file are marked. Advancing needs both
 * the base checks and the editor control's own CanMoveNext to pass.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(Title="Length Markers", 
		Tooltip="Using the field markers, define the starting positions of the fields in your file, and then click on “Next”.")]
	public class WizardPageFixedLengthMarkersWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType
		{
			get { return typeof(PageFixedLengthMarkersWPF); }
		}

		public override bool EnableOkButton
		{
			get
			{
				// The OK button is disabled when the item is a DataModelItemDataSourceFixedLength
				// and enabled for any other item type.
				return !(ItemData is DataModelItemDataSourceFixedLength);
			}
		}

		protected override string LayoutSpecInfoStringName
		{
			get { return "FixedDefaultLayoutSpecInfo"; }
		}

		public override bool CanMoveNext
		{
			get
			{
				if (!base.CanMoveNext) 
					return false;

				var currentEditorControl = this.editorControl as PageFixedLengthMarkersWPF;
				if (!currentEditorControl.CanMoveNext)
					return false;

				return true;
			}
		}
	}
}
