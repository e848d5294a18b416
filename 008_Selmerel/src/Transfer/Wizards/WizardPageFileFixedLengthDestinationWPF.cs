/*
 * Wizard page for the destination fixed-length file. CanMoveNext runs the base checks and, only
 * when they pass, has the editor control save its defaults.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using DataflowItemDataDestinationFixed = Selmerel.Transfer.Dataflow.DataflowItemDataDestinationFixed;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(
		ImageName = "FixedLengthFilePage", 
		Title = "Destination Fixed Length File", 
		Tooltip =
		  "Specify your destination file. Either pick an existing file to override by clicking on the “Open” " +
		  "button to locate a Fixed Length (TXT) file you want to use as your destination file or write down the path of a new file.")]
    public class WizardPageFileFixedLengthDestinationWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType
        {
            get { return typeof (PageFileFixedLengthDestination); }
        }
		
		public override bool CanMoveNext
		{
			get
			{
				var currentEditorControl = this.editorControl as PageFileFixedLengthDestination;
							if (!base.CanMoveNext) 
					return false;
				// Defaults are saved only after a successful validation, so a rejected page leaves
				// them unchanged.
				currentEditorControl.SaveDefaults();
				return true;
			}
		}
	}
}
