/*
 * Wizard page for the source fixed-length file. CanMoveNext resets layout state when needed, runs
 * the base checks and validates the file path. It then requires a record delimiter or a positive
 * record length, and finally saves the layout as defaults. FixedData gives typed access to the
 * same ItemData throughout.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.DataTransfer.Wizards;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(
        ImageName = "FixedLengthFilePage",
        Title = "Source Fixed Length File",
        Tooltip = "Pick your source file. Click on the “Open” button to locate " +
                  "the Fixed-length file you want to use as your source file.")]
    public class WizardPageFileFixedLengthSourceWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType
        {
            get { return typeof(PageFileFixedLengthSource); }
        }

		public override bool CanMoveNext
		{
			get
			{
				var currentEditorControl = this.editorControl as PageFileFixedLengthSource;

				if (currentEditorControl.NeedToRebuildLayout())
				{
					this.FixedData.Layout.Fields.Clear();
				}
				// Once no fields are left, the start markers are cleared as well, so an empty
				// layout carries no leftover start markers.
				if (this.FixedData.Layout.Fields.Count == 0)
				{
					((FixedLayout)this.FixedData.Layout).ReaderOptions.FieldStartMarkers.Clear();
				}
				if (!base.CanMoveNext)
					return false;

				// ValidateFilePath returns a flag together with the message to show; the path
				// comes from the editor control, not from FixedData.
				var (isValid, validationMessage) = SourceFileValidator.ValidateFilePath(
					currentEditorControl.FilePath.UncPath, currentEditorControl.FileUsage, DesignerContext.DocumentContext);

				if (!isValid)
				{
					InfoBoxWPF.Show(Window.GetWindow(this), validationMessage);
					return false;
				}

				// These two checks apply only when no record delimiter is set. A negative
				// RecordLength gets the first message, while 0 passes the first check and gets the
				// second; for example, RecordLength 80 passes both.
				if (string.IsNullOrEmpty(((FixedLayout)this.FixedData.Layout).ReaderOptions.RecordDelimiter) &&
					((FixedLayout)this.FixedData.Layout).ReaderOptions.RecordLength < 0)
				{
					InfoBoxWPF.Show(
						Window.GetWindow(this), 
						Messages.PleaseProvideEitherRecordDelimiterOrRecordLength.Text);
					return false;
				}
				if (string.IsNullOrEmpty(((FixedLayout)this.FixedData.Layout).ReaderOptions.RecordDelimiter) &&
					((FixedLayout)this.FixedData.Layout).ReaderOptions.RecordLength <= 0)
				{
					InfoBoxWPF.Show(
						Window.GetWindow(this),
						Messages.InvalidValueForRecordLength_PleaseProvideAPositiveNumericValue.Text);
					return false;
				}

				currentEditorControl.SaveDefaults(this.FixedData.Layout as Transfer.FixedLayout);
				return true;
			}
		}

		private DataflowItemDataSourceFixed FixedData
		{
			get { return (DataflowItemDataSourceFixed)ItemData; }
		}
	}
}
