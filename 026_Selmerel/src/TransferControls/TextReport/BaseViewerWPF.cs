/*
 * A WPF control that edits a report document held in Report: it adds, deletes, moves and renames
 * regions and fields, and edits calculated fields and report options. Each edit is forwarded to
 * the UdDocument, which also tracks the current layout and field. A TransferException from those
 * calls is shown as a validation or error box instead of being rethrown. Subclasses override the
 * creation, loading and pattern members, whose base versions throw. The control also listens to
 * the document's undo manager and re-raises each stack change as UndoRedoUpdated on the UI thread.
 */
using System;
using System.ComponentModel;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.TransferFlowUI.TextReport.AutoLayout;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls.TextReport
{
	public class BaseViewerWPF : BaseUserControlWPF, IUdLayoutViewer, IUndoRedoCommandObserver
	{
		string _FilePath;
		protected UdDocument _Report;

		public UdDocument Report
		{
			get
			{
				return this._Report;
			}
			set
			{
				// Reassigning the same document returns here, so SetReport does not run again and
				// handlers are not re-subscribed.
				if(this._Report == value)
					return;
				// The old document's undo manager is detached before replacement, so a discarded
				// document no longer raises UndoRedoUpdated through this viewer.
				if(this._Report?.UndoManager != null)
					this._Report.UndoManager.UndoRedoStackChanged -= UndoManager_UndoRedoStackChanged;
				// _Report is assigned before SetReport runs because the base SetReport reads
				// _Report, not its parameter, when it subscribes.
				this._Report = value;
				this.SetReport(value);
			}
		}

		/// <summary>
		/// Hidden from designer serialization and the property grid, so the designer neither writes
		/// nor shows this value.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[System.ComponentModel.Browsable(false)]
		public string FilePath
		{
			get
			{
				return _FilePath;
			}
			set
			{
				// Every assignment reloads, even when the path is unchanged, and the base LoadFile
				// throws, so a subclass must override LoadFile.
				_FilePath = value;
				LoadFile();
			}
		}

		/// <summary>
		/// These members throw in the base class; a viewer that exposes auto-layout or pattern
		/// features must override them.
		/// </summary>
		public virtual void AutoCreateFields(ReportLayout reportMiningLayout)
		{
			throw new NotImplementedException();
		}
		
		public virtual void AutoDetermineFieldNames(ReportLayout layout)
		{
			throw new NotImplementedException();
		}

		public virtual void SetPatternText(AGLRegionInfo regionObj)
		{
			throw new NotImplementedException();
		}

		public virtual IPatternControl PatternControl
		{
			get { throw new NotImplementedException(); }
		}

		public virtual void RefreshViewer()
		{
		}

		public void EditRegion(ReportLayout region)
		{
			Report.CurrentLayout = region;
		}

		public void EditField(ReportLayoutField field)
		{
			// The dialog edits an XML-serialized clone, so the live field is untouched on cancel.
			// On OK, Report.EditField receives both the edited clone and the original.
			var fieldClone = XmlConverter.CloneWithXmlSerialization(field, false);
			var properties = new AllRegionFieldProperties(fieldClone);

			if (field.IsCalculated)
			{
				var calculatedFieldEditor = new CalculatedFieldEditorWPF();

				calculatedFieldEditor.SetInterpreter(Report.CurrentLayout.GetInterpreter());
				calculatedFieldEditor.TextReportLayoutFieldProperties = properties;

				// ShowDialog returns a nullable bool, so only an explicit OK applies the change; a
				// null or false result is ignored.
				if (calculatedFieldEditor.ShowDialog() == true)
				{
					try
					{
						properties.SetAllProperties(fieldClone);
						Report.EditField(Report.CurrentLayout, fieldClone, field);
					}
					catch (TransferException ex)
					{
						InfoBoxWPF.ShowValidation(this, ex.Message);
					}
				}
			}
			else
			{
				// A plain field opens no dialog here; it only becomes the document's current
				// field.
				Report.CurrentField = field;
			}
		}

		public void EditReportOptions()
		{
			var optionsEditor = new ReportOptionsEditorWPF();
			// The editor works on a cloned copy and, with Report set, applies each change through
			// Report.EditOptions, so the current options object is not modified in place.
			var options = XmlConverter.CloneWithXmlSerialization(Report.Options, false);
			optionsEditor.ReportMiningOptions = options;
			optionsEditor.Report = Report;

			try
			{
				// The options editor runs in a modal 600 by 600 window centred on the window that
				// hosts this control. A TransferException that escapes the dialog is shown as a
				// validation message.
				new System.Windows.Window
				{
					Content = optionsEditor,
					Width = 600,
					Height = 600,
					WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
					Owner = System.Windows.Window.GetWindow(this)
				}.ShowDialog();
			}
			catch (TransferException ex)
			{
				InfoBoxWPF.ShowValidation(this, ex.Message);
			}
		}

		public void DeleteField()
		{
			try
			{
				// The delete only happens when the current field's name is found in the current
				// layout; otherwise the call does nothing.
				if (Report.CurrentLayout.Fields.IndexOf(Report.CurrentField.Name) >= 0)
				{
					Report.DeleteField(
						Report.CurrentLayout,
						Report.CurrentField);
				}
				return;
			}
			catch (TransferException ex)
			{
				InfoBoxWPF.ShowValidation(this, ex.Message);
			}
			return;
		}

		public void DeleteRegion()
		{
			try
			{
				Report.DeleteRegion(Report.CurrentLayout);
			}
			catch (TransferException ex)
			{
				InfoBoxWPF.ShowValidation(this, ex.Message);
			}
		}

		public void AddDataRegion(bool isCollection, bool isContainer = false)
		{
			// While a page header or footer is selected and the document already has a data
			// layout, a data region is refused with a message.
			if (Report.CurrentLayout.RegionType == RegionType.PageHeader &&
				Report.HasDataLayout)
			{
				InfoBoxWPF.ShowValidation(string.Format(Localizable.Messages
					.ADataRegionCannotBeAddedToTheHeaderRegion_PleaseChangeTheSelectionOfTheContainerNodeToADataRegionInTheBrowser.Text));
				return;
			}

			if (Report.CurrentLayout.RegionType == RegionType.PageFooter &&
				Report.HasDataLayout)
			{
				InfoBoxWPF.ShowValidation(string.Format(Localizable.Messages
					.ADataRegionCannotBeAddedToTheFooterRegion_PleaseChangeTheSelectionOfTheContainerNodeToADataRegionInTheBrowser.Text));
				return;
			}
			try
			{

				var region = CreateRegion(RegionType.Data);
				region.IsContainer = isContainer;
				// With a header or footer selected, the new region goes under the root
				// ReportLayout and gets a name unique there. Otherwise it becomes a child of the
				// current layout. The inverse of isCollection is passed as the third argument.
				switch (Report.CurrentLayout.RegionType)
				{
					case RegionType.PageHeader:
					case RegionType.PageFooter:
						region.Name = Report.ReportLayout.Meta.GetUniqueName(Strings.Data);
						Report.AddRegion(Report.ReportLayout, region, !isCollection);
						break;
					default:
						region.Name = Report.CurrentLayout.Meta.GetUniqueName(Strings.Data);
						Report.AddRegion(Report.CurrentLayout, region, !isCollection);
						break;
				}
			}
			catch (TransferException ex)
			{
				InfoBoxWPF.ShowValidation(this, ex.Message);
			}
		}

		public ReportLayout AddTableRegion(bool isCollection, bool isContainer = false, bool isParent = false, bool isInnerCommand = false)
		{
			// Off the UI thread, the method re-runs itself synchronously on the dispatcher but
			// discards that result, so such callers always get null.
			if (!Dispatcher.CheckAccess())
			{
				Dispatcher.Invoke(() =>
				{
					AddTableRegion(isCollection, isContainer, isParent, isInnerCommand);
				});

				return null;
			}

			if (Report.CurrentLayout.RegionType == RegionType.PageHeader &&
				Report.HasDataLayout)
			{
				InfoBoxWPF.ShowValidation(string.Format(Localizable.Messages
					.ADataRegionCannotBeAddedToTheHeaderRegion_PleaseChangeTheSelectionOfTheContainerNodeToADataRegionInTheBrowser.Text));
				return null;
			}

			if (Report.CurrentLayout.RegionType == RegionType.PageFooter &&
				Report.HasDataLayout)
			{
				InfoBoxWPF.ShowValidation(string.Format(Localizable.Messages
					.ADataRegionCannotBeAddedToTheFooterRegion_PleaseChangeTheSelectionOfTheContainerNodeToADataRegionInTheBrowser.Text));
				return null;
			}

			try
			{
				var region = CreateRegion(RegionType.Data);
				region.IsContainer = isContainer;
				// isParent takes the name from the root layout's names, a collection gets a Table
				// name, and others get a Data name. The region is still added under the current
				// layout in every case.
				if (isParent)
				{
					region.Name = Report.ReportLayout.Meta.GetUniqueName(Strings.Data);
				}
				else if (isCollection)
				{
					region.Name = Report.CurrentLayout.Meta.GetUniqueName(Strings.Table);
				}
				else
				{
					region.Name = Report.CurrentLayout.Meta.GetUniqueName(Strings.Data);
				}
				Report.AddTableRegion(Report.CurrentLayout, region, !isCollection, isInnerCommand);

				if (!isParent)
				{
					region.autoLayoutFields.IsAutoGenerated = true;
				}
				region.LineCount = 1;
				return region;
			}
			catch (TransferException ex)
			{
				InfoBoxWPF.ShowValidation(this, ex.Message);
			}
			return null;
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
			AddNonDataRegion(RegionType.Append);
		}

		/// <summary>
		/// A container is a data region created with isContainer set to true.
		/// </summary>
		public void AddContainerRegion(bool isCollection)
		{
			AddDataRegion(isCollection, true);
		}

		/// <summary>
		/// The base creators throw, so every Add method depends on a subclass override. A null
		/// result from CreateField makes AddField add nothing.
		/// </summary>
		public virtual ReportLayout CreateRegion(RegionType regionType)
		{
			throw new CPNotYetImplementedException();
		}

		public virtual ReportLayoutField CreateField()
		{
			throw new CPNotYetImplementedException();
		}

		public virtual ReportLayoutField AGLCreateField(int index, int startNullEntitySkip)
		{
			throw new CPNotYetImplementedException();
		}

		public void RenameItem(ObjectPath item, string newLabel)
		{
			Report.RenameItem(item, newLabel);
		}

		public void MoveRegion(ObjectPath source, ObjectPath destination)
		{
			try
			{
				Report.MoveRegion(source, destination);
			}
			catch (TransferException ex)
			{
				// Move failures are shown with ShowError and the full exception rather than a
				// validation message.
				InfoBoxWPF.ShowError(this, ex);
			}
		}

		public void AddField()
		{
			try
			{
				var field = CreateField();

				if (field != null)
				{
					Report.AddField(field, Report.CurrentLayout);
				}
				return;
			}
			catch (TransferException ex)
			{
				InfoBoxWPF.ShowValidation(this, ex.Message);
			}
			return;
		}

		public void AddAGLField(ReportLine[] lines)
		{
			try
			{
				// The layout is cloned before any field is added, so the single notification below
				// can carry both the old and the new state.
				var oldLayout = XmlConverter.CloneWithXmlSerialization(Report.CurrentLayout, false);

				int numberOfFieldsSuccessfullyAdded = 0;
				int startNullEntitySkip = 0;
				bool fieldWasAdded = false;

				for (int i = 0; i < Report.CurrentLayout.autoLayoutFields.NoOfSelectedLines; i++)
				{
					var field = AGLCreateField(i, startNullEntitySkip);
					if (field != null)
					{
						Report.AddField(field, Report.CurrentLayout);
						numberOfFieldsSuccessfullyAdded++;
						fieldWasAdded = true;
					}

					if (!fieldWasAdded)
					{
						startNullEntitySkip++;
					}
				}

				var path = ObjectPath.GetPathForObject(Report.ReportLayout, Report.CurrentLayout);
				var message = string.Format(Strings.AutoCreateField, numberOfFieldsSuccessfullyAdded, path);
				// One transaction covers all the fields added and is sent even when the count is
				// zero. IsReferenced is copied from the layout's path.
				Report.NotifyObservers(new UdDocumentTransaction(Report, message,
					UdActionType.AddField, path.GetParentPath().ToString(), Report.CurrentLayout, oldLayout)
					{IsReferenced = path.IsReferenced});

				// The output window entry is written only when at least one field was added.
				if (numberOfFieldsSuccessfullyAdded != 0)
				{
					var explanation = string.Format(Strings.AutoLayoutCreateSingleFields, numberOfFieldsSuccessfullyAdded);

					IdeManager.Instance.OutputWindow?.Add(Strings.AutoGenerateLayout, explanation,
						TraceSeverity.Info);
				}
			}
			catch (TransferException ex)
			{
				InfoBoxWPF.ShowValidation(this, ex.Message);
			}
			return;
		}

		public void AddTwoNamesField()
		{
			try
			{
				var field = CreateField();
				// The composite type is set and CompositeModified runs before the field is added.
				// This field keeps whatever name CreateField gave it.
				field.CompositeType = CompositeDataType.TwoNames;
				CompositeTypeProcessor.CompositeModified(field, Report.CurrentLayout);
				Report.AddField(field, Report.CurrentLayout);
			}
			catch (TransferException ex)
			{
				InfoBoxWPF.ShowValidation(this, ex.Message);
			}			
		}

		public void AddAddressField()
		{
			try
			{
				var field = CreateField();
				field.Name = "Address";
				field.CompositeType = CompositeDataType.Address;
				CompositeTypeProcessor.CompositeModified(field, Report.CurrentLayout);
				Report.AddField(field, Report.CurrentLayout);
			}
			catch (TransferException ex)
			{
				InfoBoxWPF.ShowValidation(this, ex.Message);
			}
		}

		public void AddNameField()
		{
			try
			{
				var field = CreateField();
				field.Name = "Name";
				field.CompositeType = CompositeDataType.Name;
				CompositeTypeProcessor.CompositeModified(field, Report.CurrentLayout);
				Report.AddField(field, Report.CurrentLayout);
			}
			catch (TransferException ex)
			{
				InfoBoxWPF.ShowValidation(this, ex.Message);
			}
		}

		public void AddCalculatedField(ReportLayout layout)
		{
			try
			{
				var calculatedFieldEditor = new CalculatedFieldEditorWPF();
				var field = new ReportLayoutField();

				string strCounter = Strings.formula;
				int intCounter = 1;

				// Each taken name is cut back to the text before its first underscore, then the
				// next counter is appended. If base f and f_1 both exist, the loop tries f_1, then
				// f_2, and stops at f_2.
				while (layout.Fields.Contains(strCounter))
				{
					strCounter = (strCounter.Contains("_") ?
						strCounter.Substring(0, strCounter.IndexOf('_')) :
						strCounter) + "_" + (intCounter++);
				}

				field.Name = strCounter;
				field.IsCalculated = true;
				// The name is made unique within the passed layout, while the interpreter and the
				// AddField target come from Report.CurrentLayout.
				field.Layout = layout;

				calculatedFieldEditor.SetInterpreter(Report.CurrentLayout.GetInterpreter());
				AllRegionFieldProperties properties = new AllRegionFieldProperties(field);
				calculatedFieldEditor.TextReportLayoutFieldProperties = properties;

				if (calculatedFieldEditor.ShowDialog() == true)
				{
					try
					{
						properties.SetAllProperties(field);
						Report.AddField(field, Report.CurrentLayout);
					}
					catch (TransferException ex)
					{
						InfoBoxWPF.ShowValidation(this, ex.Message);
					}
				}
			}
			catch (TransferException ex)
			{
				InfoBoxWPF.ShowValidation(this, ex.Message);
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
				InfoBoxWPF.ShowValidation(this, ex.Message);
			}
		}

		/// <summary>
		/// Raised on the UI thread whenever the document's undo manager reports a change to its
		/// stacks.
		/// </summary>
		public event EventHandler<EventArgs> UndoRedoUpdated;
		public string[] GetUndoCommands()
		{
			return Report.UndoManager.UndoItems;
		}

		public string[] GetRedoCommands()
		{
			return Report.UndoManager.RedoItems;
		}

		protected virtual void LoadFile()
		{
			throw new NotImplementedException();
		}

		protected virtual void SetReport(UdDocument value)
		{
			// Removing the handler before adding it keeps exactly one subscription, however often
			// SetReport runs. An override should call this base method, or undo notifications
			// stop.
			if(_Report?.UndoManager != null)
			{
				_Report.UndoManager.UndoRedoStackChanged -= UndoManager_UndoRedoStackChanged;
				_Report.UndoManager.UndoRedoStackChanged += UndoManager_UndoRedoStackChanged;
			}
		}

		protected void UndoManager_UndoRedoStackChanged(object sender, EventArgs e)
		{
			// Invoke runs the event synchronously on the UI thread, so subscribers can update WPF
			// elements directly.
			if (!Dispatcher.CheckAccess())
			{
				Dispatcher.Invoke(() =>
				{
					UndoRedoUpdated?.Invoke(this, EventArgs.Empty);

				});
			}
			else
			{
				UndoRedoUpdated?.Invoke(this, EventArgs.Empty);
			}
		}

		void AddNonDataRegion(RegionType regionType, bool isContainer = false)
		{
			try
			{
				var region = CreateRegion(regionType);
				region.IsContainer = isContainer;
				// Header, footer and append regions are always added under the root ReportLayout.
				// All three callers leave isContainer false.
				Report.AddRegion(Report.ReportLayout, region, true);
			}
			catch (TransferException ex)
			{
				InfoBoxWPF.ShowValidation(this, ex.Message);
			}
		}

		public void MoveField(ObjectPath container, int index, int indexBefore)
		{
			try
			{
				Report.MoveField(container, index, indexBefore);
			}
			catch (TransferException ex)
			{
				InfoBoxWPF.ShowError(this, ex);
			}
		}
	}
}
