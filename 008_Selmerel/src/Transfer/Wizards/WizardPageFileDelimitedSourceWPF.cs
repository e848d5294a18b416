/*
 * Wizard page for the delimited source file. CanMoveNext checks both delimiters and clears stale
 * layout fields when the editor says the layout must be rebuilt. It then runs the base checks and
 * saves the editor's defaults.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using DataflowItemDataSourceDelimited = Selmerel.Transfer.Dataflow.DataflowItemDataSourceDelimited;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(
			ImageName = "DelimitedFilePage", 
			Title = "Source Delimited File", 
			Tooltip = "Pick your source file. Click on the “Open” button to locate " +
					  "the Comma-Separated-Value (CSV) file you want to use as your source file.")]
    public class WizardPageFileDelimitedSourceWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType
        {
            get { return typeof(PageFileDelimitedSource); }
        }

		public override bool CanMoveNext
		{
			get
			{
				PageFileDelimitedSource currentEditorControl = this.editorControl as PageFileDelimitedSource;
				DataflowItemDataSourceDelimited itemData = this.ItemData as DataflowItemDataSourceDelimited;

				// A null or empty delimiter of either kind stops here, before the layout is
				// touched.
				if (String.IsNullOrEmpty(itemData.RecordDelimiter) || String.IsNullOrEmpty(itemData.FieldDelimiter))
				{
					InfoBoxWPF.Show(Window.GetWindow(this), Messages.RecordOfFieldDelimiterCannotBeEmpty.Text);
					return false;
				}

				// Fields are cleared before the base checks run, so those checks see the emptied
				// layout; defaults are saved only when every check passes.
				if (currentEditorControl.NeedToRebuildLayout())
				{
					itemData.Layout.Fields.Clear();
				}

				if (!base.CanMoveNext)
				{
					return false;
				}

				currentEditorControl?.SaveDefaults();
				return true;
			}
		}
	}
}
