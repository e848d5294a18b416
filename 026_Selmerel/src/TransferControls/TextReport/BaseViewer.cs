/*
 * Hosts editing of a report-mining layout document: commands for regions, fields, options and undo
 * state are forwarded to the UdDocument held in Report, which performs them. Most editing commands
 * catch TransferException and show its message to the user instead of letting it propagate, while
 * RenameItem passes it back to the caller. Derived viewers supply region and field creation, file
 * loading and the pattern control through virtual members whose base versions throw. Assigning
 * Report moves the undo-stack subscription to the new document, so its stack changes are re-raised
 * as UndoRedoUpdated.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using TD = Selmerel.Transfer;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.IDE;

namespace Selmerel.TransferControls.TextReport
{
	public partial class BaseViewer : BaseUserControl, IUdLayoutViewer, IUndoRedoCommandObserver
    {
		public BaseViewer()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Path assigned through FilePath, for LoadFile overrides to read.
        /// </summary>
        private string _FilePath;
		protected TD.UdDocument _Report;

		public TD.UdDocument Report
		{
			get { return _Report; }
			set
			{
				// Reassigning the same document returns early, so the undo subscription is not
				// torn down and rebuilt.
				if (_Report == value) return;
				// Detaches from the old document's undo manager before the swap, so its stack
				// changes stop raising UndoRedoUpdated on this viewer.
				if (_Report != null && _Report.UndoManager != null)
					_Report.UndoManager.UndoRedoStackChanged -= UndoManager_UndoRedoStackChanged;
				_Report = value;
                // Runs after _Report is updated, so SetReport sees the new document both as value
                // and as _Report.
                SetReport(value);
			}
		}
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string FilePath
		{
			get { return this._FilePath; }
			// Every assignment reloads, even when the path is unchanged; the base LoadFile throws,
			// so a derived viewer must override it.
			set { this._FilePath = value; LoadFile(); }
		}

        public virtual void AutoCreateFields(TD.ReportLayout reportMiningLayout)
        {
            throw new NotImplementedException();
        }

		public virtual void AutoDetermineFieldNames(TD.ReportLayout layout)
		{
			throw new NotImplementedException();
		}

		public virtual IPatternControl PatternControl => throw new NotImplementedException();

		public virtual void RefreshViewer()
		{
		}


		#region IUdLayoutViewer Members

		public void EditRegion(ReportLayout region)
		{
			// Selecting a region just makes it the document's CurrentLayout; later commands such
			// as AddField, DeleteField and DeleteRegion act on that layout.
			Report.CurrentLayout = region;
		}

		public void EditField(ReportLayoutField field)
		{
			// The dialog edits a serialized copy, so cancelling leaves the original field
			// untouched; on OK the document receives both the copy and the original to apply the
			// change.
			var editedField = field.CloneWithXmlSerialization();
			AllRegionFieldProperties fieldProperties = new AllRegionFieldProperties(editedField);
			if (field.IsCalculated)
			{
				var calcFieldDlg = new CalculatedFieldEditor();
				calcFieldDlg.SetInterpreter(Report.CurrentLayout.GetInterpreter());
				calcFieldDlg.TextReportLayoutFieldProperties = fieldProperties;

				if (calcFieldDlg.ShowDialog() == DialogResult.OK)
				{
					try
					{
						fieldProperties.SetAllProperties(editedField);
						Report.EditField(Report.CurrentLayout, editedField, field);
					}
					catch (TransferException ex)
					{
						InfoBox.ShowValidation(this, ex.Message);
					}
				}
			}
			else
			{
				// Non-calculated fields open no dialog here; they only become the document's
				// CurrentField.
				Report.CurrentField = field;
			}
		}

		public void EditReportOptions()
		{
			var dlg = new ReportOptionsEditor();
			// Options are also edited as a copy and reach the document only when the dialog
			// returns OK.
			var editedOptions = Report.Options.CloneWithXmlSerialization();
			dlg.ReportMiningOptions = editedOptions;
			if (dlg.ShowDialog() != DialogResult.OK)
				return;

			try
			{
                Report.EditOptions(editedOptions);
			}
			catch (TransferException ex)
			{
				InfoBox.ShowValidation(this, ex.Message);
			}
		}

		public void DeleteField()
		{
			try
			{
				// A current field whose name is not among the current layout's fields is ignored
				// rather than reported.
				int index = Report.CurrentLayout.Fields.IndexOf(Report.CurrentField.Name);
				if (index < 0)
					return;
				
				Report.DeleteField(Report.CurrentLayout, Report.CurrentField);
			}
			catch (TransferException ex)
			{
				InfoBox.ShowValidation(this, ex.Message);
			}
		}

		public void DeleteRegion()
		{
			try
			{
                ReportLayout parentRegion = (ReportLayout)Report.CurrentLayout.Parent;
                Report.DeleteRegion(Report.CurrentLayout);
			}
			catch (TransferException ex)
			{
				InfoBox.ShowValidation(this, ex.Message);
			}
		}

		public void AddDataRegion(bool isCollection, bool isContainer = false)
		{
			// A selected header or footer cannot take a data region once the report already has a
			// data layout; with none yet, the region is placed under the root layout below.
			if (Report.CurrentLayout.RegionType == RegionType.PageHeader && Report.HasDataLayout)
			{
				InfoBox.ShowValidation(string.Format(Messages.ADataRegionCannotBeAddedToTheHeaderRegion_PleaseChangeTheSelectionOfTheContainerNodeToADataRegionInTheBrowser.Text));
				return; 
			}
			if (Report.CurrentLayout.RegionType == RegionType.PageFooter && Report.HasDataLayout)
			{
				InfoBox.ShowValidation(string.Format(Messages.ADataRegionCannotBeAddedToTheFooterRegion_PleaseChangeTheSelectionOfTheContainerNodeToADataRegionInTheBrowser.Text));
				return;
			}
			try
			{
                ReportLayout newRegion = CreateRegion(RegionType.Data);
				newRegion.IsContainer = isContainer;
				// Reached when a header or footer is selected and no data layout exists yet, so
				// the new region is named and placed under the root ReportLayout instead of inside
				// the header or footer.
				if (Report.CurrentLayout.RegionType == RegionType.PageHeader || Report.CurrentLayout.RegionType == RegionType.PageFooter)
				{
					newRegion.Name = Report.ReportLayout.Meta.GetUniqueName(Strings.Data);
					// The third argument is the negation of isCollection, here and in the branch
					// below.
					Report.AddRegion(Report.ReportLayout, newRegion, !isCollection);
				}
				else
				{
					newRegion.Name = Report.CurrentLayout.Meta.GetUniqueName(Strings.Data);
					Report.AddRegion(Report.CurrentLayout, newRegion, !isCollection);
				}
			}
			catch (TransferException ex)
			{
				InfoBox.ShowValidation(this, ex.Message);
			}
		}

		public void AddHeaderRegion()
		{
			AddNonDataRegion(RegionType.PageHeader);
		}

		public void AddFooterRegion()
        {
            AddNonDataRegion(RegionType.PageFooter);
        }
		
        public void AddAppendRegion()
		{
			AddNonDataRegion(RegionType.Append, false);
		}

		public void AddContainerRegion(bool isCollection)
		{
			AddDataRegion(isCollection, isContainer: true);
		}

        /// <summary>
        /// The base version throws; every Add*Region command and AddDataRegion depend on a derived
        /// viewer supplying the region.
        /// </summary>
        public virtual ReportLayout CreateRegion(RegionType regionType)
        {
            throw new CPNotYetImplementedException();
        }

        public virtual ReportLayoutField CreateField()
        {
            throw new CPNotYetImplementedException();
        }

        public void RenameItem(ObjectPath item, string newLabel)
        {
            try
            {
                Report.RenameItem(item, newLabel);
            }
            catch (TransferException ex)
            {
                // Unlike the other commands, rename failures go back to the caller instead of
                // being shown here.
                throw ex;
            }
        }

        public void MoveRegion(ObjectPath source, ObjectPath destination)
        {
            try
            {
                Report.MoveRegion(source, destination);
            }
            catch (TransferException ex)
            {
                InfoBox.ShowError(this, ex);
            }
        }

        public void AddField()
        {
            try
            {
                ReportLayoutField field = CreateField();
                Report.AddField(field, Report.CurrentLayout);
            }
            catch (TransferException ex)
            {
                InfoBox.ShowValidation(this, ex.Message);
            }
        }

		public void AddTwoNamesField()
		{
			try
			{
				ReportLayoutField field = CreateField();
				// Composite fields get their CompositeType first, then CompositeModified is called
				// with the current layout, and only then is the field added to the document.
				field.CompositeType = CompositeDataType.TwoNames;
				field.CompositeModified((BaseLayout)Report.CurrentLayout);
				Report.AddField(field, Report.CurrentLayout);
			}
			catch (TransferException ex)
			{
				InfoBox.ShowValidation(this, ex.Message);
			}
		}
		public void AddAddressField()
		{
			try
			{
				ReportLayoutField field = CreateField();
				field.Name = "Address";
				field.CompositeType = CompositeDataType.Address;
				field.CompositeModified((BaseLayout)Report.CurrentLayout);
				Report.AddField(field, Report.CurrentLayout);
			}
			catch (TransferException ex)
			{
				InfoBox.ShowValidation(this, ex.Message);
			}
		}
		public void AddNameField()
		{
			try
			{
				ReportLayoutField field = CreateField();
				field.Name = "Name";
				field.CompositeType = CompositeDataType.Name;
				field.CompositeModified((BaseLayout)Report.CurrentLayout);
				Report.AddField(field, Report.CurrentLayout);
			}
			catch (TransferException ex)
			{
				InfoBox.ShowValidation(this, ex.Message);
			}
		}

		public void AddCalculatedField(ReportLayout layout)
		{
			try
			{
				CalculatedFieldEditor editor = new CalculatedFieldEditor();
				var newField = new ReportLayoutField();
				// With a base name such as calc and existing fields calc and calc_1, the loop
				// tries calc_1, then calc_2 and stops there. Each attempt keeps only the text
				// before the first underscore, so a base name that itself contains one is cut at
				// it.
				string fieldName = Strings.formula;
				int num = 1;
				while (layout.Fields.Contains(fieldName))
				{
					string str = fieldName.Contains("_")
						? fieldName.Substring(0, fieldName.IndexOf('_'))
						: fieldName;
					string str2 = "_";
					int i = num++;
					fieldName = str + str2 + i;
				}
				newField.Name = fieldName;
				newField.IsCalculated = true;
				newField.Layout = layout;
				editor.SetInterpreter(Report.CurrentLayout.GetInterpreter());

				var fieldProperties = new AllRegionFieldProperties(newField);
				editor.TextReportLayoutFieldProperties = fieldProperties;

				// Cancelling discards the new field, since nothing has been added to the document
				// before this point.
				if (editor.ShowDialog() == DialogResult.OK)
				{
					try
					{
						fieldProperties.SetAllProperties(newField);
						Report.AddField(newField, Report.CurrentLayout);
					}
					catch (TransferException ex1)
					{
						InfoBox.ShowValidation(this, ex1.Message);
					}
				}
			}
			catch (TransferException ex1)
			{
				InfoBox.ShowValidation(this, ex1.Message);
			}
		}

		public void ChangeRegionKeyProperties(KeyRegionProperties properties, string path)
		{
			try
			{
				Report.ChangeRegionKeyProperties(properties, path);
			}
			catch (TransferException ex)
			{
				InfoBox.ShowValidation(this, ex.Message);
			}
		}
		#endregion
		
		#region Undo - Redo

		public event EventHandler<EventArgs> UndoRedoUpdated;

		public string[] GetUndoCommands()
		{
			// Both lists come straight from the document's undo manager, so Report must be set
			// before either is called.
			return Report.UndoManager.UndoItems;

		}

		public string[] GetRedoCommands()
		{
			return Report.UndoManager.RedoItems;
		}
		#endregion

		#region Overridable Methods

		protected virtual void LoadFile()
		{
			throw new NotImplementedException();
		}

		protected virtual void SetReport(TD.UdDocument value)
		{
            // Removing before adding keeps a single subscription even when SetReport runs again
            // for the same document; a null document, or one without an undo manager, gets no
            // subscription.
            if (_Report != null && _Report.UndoManager != null)
            {
                _Report.UndoManager.UndoRedoStackChanged -= UndoManager_UndoRedoStackChanged;
                _Report.UndoManager.UndoRedoStackChanged += UndoManager_UndoRedoStackChanged;
            }
		}

		#endregion

        protected void UndoManager_UndoRedoStackChanged(object sender, EventArgs e)
        {
            // Re-raised with this viewer as sender, so listeners need not know the document; with
            // no subscribers nothing happens.
            if (UndoRedoUpdated != null)
            {
                UndoRedoUpdated(this, EventArgs.Empty);
            }
        }

		/// <summary>
		/// Header, footer and append regions are added directly under the root ReportLayout,
		/// whatever layout is currently selected.
		/// </summary>
		private void AddNonDataRegion(RegionType regionType, bool isContainer = false)
		{
			try
			{
				var nonDataRegion = CreateRegion(regionType);
				nonDataRegion.IsContainer = isContainer;
				Report.AddRegion(Report.ReportLayout, nonDataRegion);
			}
			catch (TransferException ex)
			{
				InfoBox.ShowValidation(this, ex.Message);
			}
		}
		
		#region Drag and Drop

		public void MoveField(ObjectPath container, int index, int indexBefore)
        {
            try
            {
                // Reordering failures use the error box, as MoveRegion does, rather than the
                // validation box used by the other commands.
                Report.MoveField(container, index, indexBefore);
            }
            catch (TransferException ex)
            {
                InfoBox.ShowError(this, ex);
            }
        }
		

		#endregion
    }
}
