/*
 * Hosts the report-mining side panel and swaps the editor it shows as the selected report window
 * and its side view type change. Init builds the four editors once and keys each by the
 * description of its SideControlViewType. The constructor then listens for the IDE's
 * selected-document change. When a report-mining window is selected, its window and text report
 * are pushed to every editor that implements ISideViewControl, and the window's later view-type
 * and instance changes are followed. ShowView picks the editor, sets the tool window title and
 * shows or hides the ReportOptions dockable window. Any other document hides it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.TransferControls.TextReport.AutoLayoutAI;
using Selmerel.Transfer;

namespace Selmerel.TransferControls.TextReport;

/// <summary>
/// This class serves as a container to all report side view controls. It provides functionality for switching between
/// the various side view controls based on changes from the currently active report mining window.
/// </summary>
public class ReportSideViewControl : BaseUserControlWPF
{
	#region Fields

	/// <summary>
	/// Editors keyed by the description text of their SideControlViewType. ShowView looks up the
	/// same key to call SetAndShow.
	/// </summary>
	Dictionary<string, Control> Controls = new Dictionary<string, Control>();

	ReportOptionsEditorWPF reportOptionsEditor;
	RegionPropertiesEditorWPF regionPropertiesEditor;
	PatternPropertiesEditorWPF patternPropertiesEditor;
	ReportRegionFieldEditorWPF reportRegionFieldEditor;
    
	/// <summary>
	/// Backing field for CurrentReportWindow. It is assigned only inside that property's setter,
	/// which also wires events and updates the editors.
	/// </summary>
	DocumentWindowReportMiningWPF _CurrentReportWindow;

	/// <summary>
	/// The editor placed as Content. It is set to null when the view type becomes None.
	/// </summary>
	Control _ActiveControl;
	/// <summary>
	/// The last view type applied. ShowView reselects the editor and title only when the requested
	/// type differs from this.
	/// </summary>
	SideControlViewType currentViewType;

	internal Grid Container;

	#endregion
	

	#region Constructor(s)

	/// <summary>
	/// Default constructor.
	/// </summary>
	public ReportSideViewControl()
	{
		// The editors must exist before the handler can run, because the handler pushes the window
		// and report into every entry of Controls.
		Init();
		IdeManager.Instance.SelectedDocumentChanged += IdeManager_SelectedDocumentChanged;
	}

	#endregion


	#region Events

	/// <summary>
	/// Updates UI and state on change of IDE selected document.
	/// </summary>
	/// <param name="sender">Sender of event.</param>
	/// <param name="e">DocumentWindowEventArgs.</param>
	private void IdeManager_SelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
	{
		// The previous window is detached first, so a window that is no longer selected cannot
		// switch this panel's view.
		if (CurrentReportWindow != null)
		{
			CurrentReportWindow.SideControlViewTypeChanged -= CurrentReportWindow_SideControlViewTypeChanged;
		}

		if (IdeManager.Instance.SelectedDocument is DocumentWindowReportMiningWPF instance)
		{
			// The window is assigned before ShowView runs, because ShowView checks its edit mode.
			// The setter also hands the window to each editor.
			CurrentReportWindow = instance;
			Report = CurrentReportWindow.TextReport;

			CurrentReportWindow.udLayoutViewer.RefreshViewer();

			ShowView(CurrentReportWindow.CurrentSideControlViewType);

			DockWindows.Activate("ReportBrowser", false);
			IdeManager.Instance.ActivateDockableWindow("ReportOptions", false);

			// The subscription comes after the first ShowView. The initial view therefore comes
			// from CurrentSideControlViewType, and later changes arrive through the event.
			CurrentReportWindow.SideControlViewTypeChanged += CurrentReportWindow_SideControlViewTypeChanged;
		}
		else
		{
			IdeManager.Instance.HideDockableWindow("ReportOptions");
			ShowView(SideControlViewType.None);
		}

	}
	
	/// <summary>
	/// Gets or sets the current report window.
	/// </summary>
	DocumentWindowReportMiningWPF CurrentReportWindow
	{
		get => _CurrentReportWindow;
		set
		{
			_CurrentReportWindow = value;

			if (_CurrentReportWindow != null)
			{
				// Removing the handler before adding it keeps a single subscription when the same
				// window is assigned again.
				_CurrentReportWindow.CurrentInstanceChanged -= CurrentReportWindow_CurrentInstanceChanged;
				_CurrentReportWindow.CurrentInstanceChanged += CurrentReportWindow_CurrentInstanceChanged;
			}

			// Each control that implements ISideViewControl receives the new window. Other
			// controls are skipped.
			foreach (Control control in Controls.Values)
			{
				if (control is ISideViewControl sideViewControl)
				{
					sideViewControl.CurrentDocumentWindow = value;
				}
			}
		}
	}
	
	/// <summary>
	/// Reacts to event to set Report equal to TextReport of CurrentReportWindow.
	/// </summary>
	/// <param name="sender">Sender of event.</param>
	/// <param name="e">EventArgs.</param>
	private void CurrentReportWindow_CurrentInstanceChanged(object sender, EventArgs e)
	{
		if (CurrentReportWindow != null)
		{
			Report = CurrentReportWindow.TextReport;
		}
	}

	/// <summary>
	/// Gets or sets the report attribute of all side view controls.
	/// </summary>
	UdDocument Report
	{
		// Reads always come from the current window. The setter stores nothing and only forwards
		// the value to the editors.
		get => CurrentReportWindow?.TextReport;
		set
		{ 
			foreach (Control control in Controls.Values)
			{
				if (control is ISideViewControl sideViewControl)
				{
					sideViewControl.Report = value;
				}
			}
		}
	}
	
	/// <summary>
	/// Reacts to event and refreshes sideViewControl.
	/// </summary>
	/// <param name="sender">Sender of event.</param>
	/// <param name="e">SideControlViewTypeEventArg.</param>
	private void CurrentReportWindow_SideControlViewTypeChanged(object sender, SideControlViewTypeEventArg e)
	{
		ShowView(e.SideControlViewType);
	}
	
	#endregion


	#region Methods

	/// <summary>
	/// Shows appropriate side view control.
	/// </summary>
	/// <param name="viewType">SideControlViewType.</param>
	void ShowView(SideControlViewType viewType)
	{
		// Events may arrive off the UI thread, so the call is rerun synchronously on the
		// dispatcher before visibility or content is touched.
		if (!Dispatcher.CheckAccess())
		{
			Dispatcher.Invoke(() => ShowView(viewType));
			return;
		}

		// The description serves both as the tool window title and as the key into Controls.
		var header = EnumProcessor.GetDescription(typeof(SideControlViewType), viewType);
		
		// In edit mode the panel is hidden and currentViewType is left unchanged, so the same type
		// is handled in full on a later call.
		if (CurrentReportWindow?.IsEditModeEnabled() == true)
		{
			Visibility = Visibility.Hidden;
			return;
		}
		
		// The editor, title and dockable window change only for a new type. A repeated type goes
		// straight to the SetAndShow step below.
		if (currentViewType != viewType)
		{
			Visibility = Visibility.Hidden;

			currentViewType = viewType;
			
			if (_ActiveControl != null)
			{
				_ActiveControl.Visibility = Visibility.Hidden;
			}
				
			Visibility = Visibility.Visible;
			
			// Parent is cast directly, so any parent other than a ToolWindowHolder throws
			// InvalidCastException here.
			var parent = (IDE.WPF.ToolWindowHolder)Parent;
			
			parent.Title = header;

			switch (viewType)
			{
				// None clears the active editor and returns at once, skipping the SetAndShow and
				// Content steps below.
				case SideControlViewType.None:
					_ActiveControl = null;
					return;
				case SideControlViewType.ReportOptions:
					_ActiveControl = reportOptionsEditor;
					break;
				case SideControlViewType.Region:
					_ActiveControl = regionPropertiesEditor;
					break;
				case SideControlViewType.Field:
					_ActiveControl = reportRegionFieldEditor;
					break;
				case SideControlViewType.Pattern:
					_ActiveControl = patternPropertiesEditor;
					break;
			}

			Visibility = Visibility.Hidden;
			
			if (_ActiveControl != null)
			{
				_ActiveControl.Visibility = Visibility.Visible;
			}

			if (viewType != SideControlViewType.None)
			{
				IdeManager.Instance.ActivateDockableWindow("ReportOptions", true);
			}
			else
			{
				IdeManager.Instance.HideDockableWindow("ReportOptions");
			}

		}

		// This runs on every call that passes the edit-mode check, even when the type is
		// unchanged. A description that Init did not add calls nothing.
		if (Controls.TryGetValue(header, out var existingControl))
		{
			if (existingControl is ISideViewControl sideViewControl)
			{
				sideViewControl.SetAndShow();
			}
		}
		
		Visibility = Visibility.Visible;
		
		// When the type did not change, _ActiveControl still holds the previously chosen editor.
		Content = _ActiveControl;
	}

	/// <summary>
	/// Creates and adds side view control objects.
	/// </summary>
	void Init()
	{
		string header = string.Empty;
		
		// Each editor is keyed by its type's description. Controls.Add throws on a duplicate key,
		// so the four descriptions must differ.
		reportOptionsEditor = new ReportOptionsEditorWPF();
		header              = EnumProcessor.GetDescription(typeof(SideControlViewType), SideControlViewType.ReportOptions);
		Controls.Add(header, reportOptionsEditor);

		regionPropertiesEditor = new RegionPropertiesEditorWPF();
		header                 = EnumProcessor.GetDescription(typeof(SideControlViewType), SideControlViewType.Region);
		Controls.Add(header, regionPropertiesEditor);

		patternPropertiesEditor = new PatternPropertiesEditorWPF();
		header                  = EnumProcessor.GetDescription(typeof(SideControlViewType), SideControlViewType.Pattern);
		Controls.Add(header, patternPropertiesEditor);
		
		reportRegionFieldEditor = new ReportRegionFieldEditorWPF();
		header                  = EnumProcessor.GetDescription(typeof(SideControlViewType), SideControlViewType.Field);
		Controls.Add(header, reportRegionFieldEditor);
		
		ApplyMacStyling();
	}
	
	private void ApplyMacStyling()
	{
		// When JaldaLinContext.IsMac is false, no theme handler is attached and the default
		// brushes stay.
		if (!JaldaLinContext.IsMac) return;
		
		// The resources are read again on every theme change, so the colours follow the newly
		// active theme.
		QuaneniaSoftware.Windows.Themes.ThemeManager.CurrentThemeChanged += (_, _) =>
		{
			SetColorProperties();
		};
		
		SetColorProperties();
	}
	
	private void SetColorProperties()
	{
		// FindResource throws when a key is missing. The casts require a SolidColorBrush and a
		// Thickness.
		Background = (System.Windows.Media.SolidColorBrush)FindResource("ControlBackgroundColor");
		
		BorderBrush = (System.Windows.Media.SolidColorBrush)FindResource("MacOs.InnerControls.Normal.BorderBrush");
		BorderThickness = (Thickness)FindResource("MacOs.InnerControls.Normal.BorderThickness");
	}
	
	#endregion

}
