/*
 * Provides the menu and toolbar commands that drive the IDE's data preview and data statistics
 * dock windows for the transfer setting of the selected document. The abstract base finds the
 * hosted controls by fixed dock-window names, exposes the selected ITransferWindow's Setting and
 * supplies a shared Enabled rule. Each subclass sets its descriptor and icons in its constructor
 * and overrides Enabled and Perform. Show commands pass Setting and a DataViewType to the
 * control's ShowData and then bring that window forward. Stop commands call Stop on a running
 * control, and checkable commands flip a display flag. Setting and the controls are looked up
 * again on every call and never cached, so each result follows the current IDE state.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Shared base for the preview commands: dock-window lookups, the current Setting, and an
	/// Enabled rule that subclasses can build on.
	/// </summary>
	public abstract class PreviewCommandBase : CommandBase
	{
		/// <summary>
		/// Both images get the same default icon here. Subclass constructors run after this one and
		/// replace both images with their own icon.
		/// </summary>
		public PreviewCommandBase()
		{
			Category = "Preview";
			MenuImage = (ToolbarImage = IconManager.GetImage(Localizable.Images.TransferNew16));
		}

		/// <summary>
		/// True only when a preview tab exists, the selected document is an ITransferWindow whose
		/// Setting and Mapper are non-null, and no preview is running. Subclasses that put
		/// base.Enabled first in an &amp;&amp; chain rely on its short-circuit: Setting is known to
		/// be non-null before they read Setting.Source or Setting.WorkingVariables.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				DataPreviewControlWPF previewControl = GetPreviewControl();
				if (previewControl == null)
				{
					return false;
				}

				if (!(IdeManager.Instance.SelectedDocument is ITransferWindow))
				{
					return false;
				}

				if (Setting == null)
				{
					return false;
				}

				if (Setting.Mapper == null)
				{
					return false;
				}

				return !previewControl.IsPreviewRunning;
			}
		}

		/// <summary>
		/// Read from IdeManager on every access, so two reads can differ if the selected document
		/// changes. Gives null when the selected document is not an ITransferWindow.
		/// </summary>
		protected TransferSetting Setting
		{
			get
			{
				if (IdeManager.Instance.SelectedDocument is ITransferWindow transferWindow)
				{
					return transferWindow.Setting;
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the control of the preview window's current tab.
		/// </summary>
		protected DataPreviewControlWPF GetPreviewControl()
		{
			// The cast throws if the "DataPreview" window hosts some other control type; a missing
			// window or no open tab gives null, which callers test for.
			return ((DataPreviewTabControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("DataPreview"))?.CurrentControl;
		}

		/// <summary>
		/// Changing the mode is a side effect of the lookup. StatisticsControlMode.None leaves the
		/// current mode untouched, and a null control is returned without change. For example, the
		/// source statistics Perform passes RecordStats, which switches the control before ShowData
		/// runs.
		/// </summary>
		protected DataStatisticsControlWPF GetStatisticsControl(StatisticsControlMode mode)
		{
			DataStatisticsControlWPF dataStatisticsControl = (DataStatisticsControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("DataStatistics");
			if (dataStatisticsControl != null && mode != StatisticsControlMode.None)
			{
				dataStatisticsControl.StatisticsControlMode = mode;
			}
			return dataStatisticsControl;
		}

		/// <summary>
		/// Used by the Enabled getters and the stop command, so that checking state never changes
		/// the control's mode.
		/// </summary>
		protected DataStatisticsControlWPF GetStatisticsControl()
		{
			return GetStatisticsControl(StatisticsControlMode.None);
		}

		/// <summary>
		/// Direct cast: it throws if the DataVisualization window hosts another control type. It
		/// passes through null if the lookup returns null.
		/// </summary>
		protected virtual Data_Visualize.VisualizationControlBaseWPF GetVisualizeControl()
		{
			return (Data_Visualize.VisualizationControlBaseWPF)IdeManager.Instance.GetDockableWindowInnerControl("DataVisualization");
		}

		/// <summary>
		/// A layout counts as OK solely by being non-null.
		/// </summary>
		protected bool LayoutOK(BaseLayout layout)
		{
			return layout != null;
		}

		protected void ActivateStatistics()
		{
			IdeManager.Instance.ActivateDockableWindow("DataStatistics", false);
		}

		protected void ActivatePreview()
		{
			IdeManager.Instance.ActivateDockableWindow("DataPreview", false);
		}
	}

	/// <summary>
	/// Stops a running preview; its enabled state is the reverse of the base rule's running check.
	/// </summary>
	public class PreviewCommandStop : PreviewCommandBase
	{
		public PreviewCommandStop()
		{
			base.Name = "PreviewCommandStop";
            base.Descriptor = Localizable.Commands.PreviewCommandStop;
            base.ToolbarImage = (base.MenuImage = IconManager.GetImage(Localizable.Images.Stop16));
		}

		/// <summary>
		/// Does not call base.Enabled, so it stays usable even after the selected document stops
		/// being a transfer window.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				DataPreviewControlWPF previewControl = GetPreviewControl();
				if (previewControl != null)
				{
					return previewControl.IsPreviewRunning;
				}
				return false;
			}
		}

		/// <summary>
		/// Null is checked again because the preview tab may have closed between the Enabled check
		/// and this call.
		/// </summary>
		protected override void Perform()
		{
			DataPreviewControlWPF previewControl = GetPreviewControl();
			if (previewControl != null)
			{
				previewControl.Stop();
			}
		}
	}

	/// <summary>
	/// Checkable command that flips the preview between all records and records with messages only.
	/// </summary>
	public class PreviewCommandShowWithMessages : PreviewCommandBase
	{
		public PreviewCommandShowWithMessages()
		{
			base.Name = "PreviewCommandShowWithMessages";
            base.Descriptor = Localizable.Commands.PreviewCommandShowWithMessages;
            base.ToolbarImage = (base.MenuImage = IconManager.GetImage(Localizable.Images.DataQuality16));
			base.IsCheckable = true;
		}

		/// <summary>
		/// Shows as unchecked when no preview tab exists.
		/// </summary>
		public override bool Checked
		{
			get
			{
				DataPreviewControlWPF previewControl = GetPreviewControl();
				return previewControl != null && previewControl.RecordsWithMessagesOnly;
			}
		}

		/// <summary>
		/// Replaces the base rule entirely: it needs no transfer window, only an idle preview
		/// control.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				DataPreviewControlWPF previewControl = GetPreviewControl();
				return previewControl != null && !previewControl.IsPreviewRunning;
			}
		}

		protected override void Perform()
		{
			DataPreviewControlWPF previewControl = GetPreviewControl();
			if (previewControl != null)
			{
				previewControl.RecordsWithMessagesOnly = !previewControl.RecordsWithMessagesOnly;
			}
		}
	}

	public class PreviewCommandShowSource : PreviewCommandBase
	{
		public PreviewCommandShowSource()
		{
			base.Name = "PreviewCommandShowSource";
            base.Descriptor = Localizable.Commands.PreviewCommandShowSource;
            base.ToolbarImage = (base.MenuImage = IconManager.GetImage(Localizable.Images.PreviewSource16));
		}

		/// <summary>
		/// Needs the base rule, a source layout, and a setting that is not locked through its
		/// WorkingVariables.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				DataPreviewControlWPF previewControl = GetPreviewControl();
				return base.Enabled && LayoutOK(Setting.Source) && previewControl != null && !previewControl.IsPreviewRunning && !Setting.WorkingVariables.IsSettingLocked;
			}
		}

		/// <summary>
		/// Loads the source view first, then brings the preview window to the front.
		/// </summary>
		protected override void Perform()
		{
			DataPreviewControlWPF previewControl = GetPreviewControl();
			if (previewControl != null)
			{
				previewControl.ShowData(Setting, DataViewEngineBase.DataViewType.Source);
				ActivatePreview();
			}
		}
	}

	public class PreviewCommandShowDestination : PreviewCommandBase
	{
		public PreviewCommandShowDestination()
		{
			base.Name = "PreviewCommandShowDestination";
            base.Descriptor = Localizable.Commands.PreviewCommandShowDestination;
            base.ToolbarImage = (base.MenuImage = IconManager.GetImage(Localizable.Images.PreviewDest16));
		}

		/// <summary>
		/// Same as the source check, but also blocked when the mapper is an AggregateMapper.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				DataPreviewControlWPF previewControl = GetPreviewControl();
				return base.Enabled && LayoutOK(Setting.Destination) && !(Setting.Mapper is AggregateMapper) && previewControl != null && !previewControl.IsPreviewRunning && !Setting.WorkingVariables.IsSettingLocked;
			}
		}

		protected override void Perform()
		{
			DataPreviewControlWPF previewControl = GetPreviewControl();
			if (previewControl != null)
			{
				previewControl.ShowData(Setting, DataViewEngineBase.DataViewType.Destination);
				ActivatePreview();
			}
		}
	}

	public class PreviewCommandShowCurrentField : PreviewCommandBase
	{
		public PreviewCommandShowCurrentField()
		{
			base.Name = "PreviewCommandShowCurrentField";
            base.Descriptor = Localizable.Commands.PreviewCommandShowCurrentField;
            base.MenuImage = (base.ToolbarImage = IconManager.GetImage(Localizable.Images.PreviewDataField16));
		}

		/// <summary>
		/// Does not use base.Enabled, so it checks Setting for null itself before reading Mapper.
		/// The order matters: LayoutOK must pass before IsTreeLayout is read. It needs a non-empty
		/// current field name, a OneToOneMapper and a source layout that is not a tree.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				DataPreviewControlWPF previewControl = GetPreviewControl();
				return previewControl != null && !previewControl.IsPreviewRunning && !string.IsNullOrEmpty(previewControl.CurrentFieldName) && Setting != null && Setting.Mapper is OneToOneMapper && LayoutOK(Setting.Source) && !Setting.Source.IsTreeLayout;
			}
		}

		protected override void Perform()
		{
			DataPreviewControlWPF previewControl = GetPreviewControl();
			if (previewControl != null)
			{
				previewControl.ShowData(Setting, DataViewEngineBase.DataViewType.Field);
				ActivatePreview();
			}
		}
	}

	public class PreviewCommandShowSourceStatistics : PreviewCommandBase
	{
		public PreviewCommandShowSourceStatistics()
		{
			base.Name = "PreviewCommandShowSourceStatistics";
            base.Descriptor = Localizable.Commands.PreviewCommandShowSourceStatistics;
            base.ToolbarImage = (base.MenuImage = IconManager.GetImage(Localizable.Images.StatsSource16));
		}

		/// <summary>
		/// Both windows must be idle here: base.Enabled requires a preview tab with no preview
		/// running, and this check adds that the statistics control is not running.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				DataStatisticsControlWPF statisticsControl = GetStatisticsControl();
				return base.Enabled && LayoutOK(Setting.Source) && statisticsControl != null && !statisticsControl.IsPreviewRunning && !Setting.WorkingVariables.IsSettingLocked;
			}
		}

		/// <summary>
		/// The popup menu entry follows the same rule as the toolbar entry.
		/// </summary>
		public override bool PopupEnabled => Enabled;

		/// <summary>
		/// Passing RecordStats switches the statistics control's mode before the source profile is
		/// loaded into it.
		/// </summary>
		protected override void Perform()
		{
			DataStatisticsControlWPF statisticsControl = GetStatisticsControl(StatisticsControlMode.RecordStats);
			if (statisticsControl != null)
			{
				statisticsControl.ShowData(Setting, DataViewEngineBase.DataViewType.SourceProfile);
				ActivateStatistics();
			}
		}
	}

	public class PreviewCommandShowDestinationStatistics : PreviewCommandBase
	{
		public PreviewCommandShowDestinationStatistics()
		{
			base.Name = "PreviewCommandShowDestinationStatistics";
            base.Descriptor = Localizable.Commands.PreviewCommandShowDestinationStatistics;
            base.ToolbarImage = (base.MenuImage = IconManager.GetImage(Localizable.Images.StatsDest16));
		}

		/// <summary>
		/// Like the source statistics check, but also blocked when the mapper is an
		/// AggregateMapper.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				DataStatisticsControlWPF statisticsControl = GetStatisticsControl();
				return base.Enabled && LayoutOK(Setting.Destination) && !(Setting.Mapper is AggregateMapper) && statisticsControl != null && !statisticsControl.IsPreviewRunning && !Setting.WorkingVariables.IsSettingLocked;
			}
		}

		public override bool PopupEnabled => Enabled;

		protected override void Perform()
		{
			DataStatisticsControlWPF statisticsControl = GetStatisticsControl(StatisticsControlMode.RecordStats);
			if (statisticsControl != null)
			{
				statisticsControl.ShowData(Setting, DataViewEngineBase.DataViewType.DestinationProfile);
				ActivateStatistics();
			}
		}
	}

	public class PreviewCommandShowSourceDataQualityStatistics : PreviewCommandBase
	{
		public PreviewCommandShowSourceDataQualityStatistics()
		{
			base.Name = "PreviewCommandShowSourceDataQualityStatistics";
            base.Descriptor = Localizable.Commands.PreviewCommandShowSourceDataQualityStatistics;
            base.ToolbarImage = (base.MenuImage = IconManager.GetImage(Localizable.Images.SourceRules16));
		}

		/// <summary>
		/// Needs at least one validation rule on the source layout. That count is read last, after
		/// LayoutOK has proved Source non-null.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				DataStatisticsControlWPF statisticsControl = GetStatisticsControl();
				return base.Enabled && LayoutOK(Setting.Source) && statisticsControl != null && !statisticsControl.IsPreviewRunning && !Setting.WorkingVariables.IsSettingLocked && Setting.Source.ValidationRules.Count > 0;
			}
		}

		public override bool PopupEnabled => Enabled;

		protected override void Perform()
		{
			// Switches the control to ValidationRulesStats mode before it shows the source
			// data-quality view.
			DataStatisticsControlWPF statisticsControl = GetStatisticsControl(StatisticsControlMode.ValidationRulesStats);
			if (statisticsControl != null)
			{
				statisticsControl.ShowData(Setting, DataViewEngineBase.DataViewType.SourceDataQuality);
				ActivateStatistics();
			}
		}
	}

	public class PreviewCommandShowDestinationDataQualityStatistics : PreviewCommandBase
	{
		public PreviewCommandShowDestinationDataQualityStatistics()
		{
			base.Name = "PreviewCommandShowDestinationDataQualityStatistics";
            base.Descriptor = Localizable.Commands.PreviewCommandShowDestinationDataQualityStatistics;
            base.ToolbarImage = (base.MenuImage = IconManager.GetImage(Localizable.Images.DestinationRules16));
		}

		/// <summary>
		/// Same checks as the source data-quality command, applied to the destination, plus the
		/// AggregateMapper exclusion.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				DataStatisticsControlWPF statisticsControl = GetStatisticsControl();
				return base.Enabled && LayoutOK(Setting.Destination) && statisticsControl != null && !statisticsControl.IsPreviewRunning && !(Setting.Mapper is AggregateMapper) && !Setting.WorkingVariables.IsSettingLocked && Setting.Destination.ValidationRules.Count > 0;
			}
		}

		public override bool PopupEnabled => Enabled;

		protected override void Perform()
		{
			// Uses the same ValidationRulesStats mode as the source data-quality command, with the
			// destination data-quality view.
			DataStatisticsControlWPF statisticsControl = GetStatisticsControl(StatisticsControlMode.ValidationRulesStats);
			if (statisticsControl != null)
			{
				statisticsControl.ShowData(Setting, DataViewEngineBase.DataViewType.DestinationDataQuality);
				ActivateStatistics();
			}
		}
	}

	public class PreviewCommandStopStatistics : PreviewCommandBase
	{
		public PreviewCommandStopStatistics()
		{
			base.Name = "PreviewCommandStopStatistics";
            base.Descriptor = Localizable.Commands.PreviewCommandStopStatistics;
            base.ToolbarImage = (base.MenuImage = IconManager.GetImage(Localizable.Images.Stop16));
		}

		/// <summary>
		/// Enabled only while statistics are running, whatever document is selected.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				DataStatisticsControlWPF statisticsControl = GetStatisticsControl();
				if (statisticsControl != null)
				{
					return statisticsControl.IsPreviewRunning;
				}
				return false;
			}
		}

		public override bool PopupEnabled => Enabled;

		protected override void Perform()
		{
			// Calls the parameterless overload, so stopping leaves the statistics mode as it was.
			DataStatisticsControlWPF statisticsControl = GetStatisticsControl();
			if (statisticsControl != null)
			{
				statisticsControl.Stop();
			}
		}
	}

	/// <summary>
	/// Checkable toggle for showing error text in the preview. Unlike the other commands, it sets
	/// no Name.
	/// </summary>
	public class PreviewCommandToggleShowErrorDetails : PreviewCommandBase
	{
		public PreviewCommandToggleShowErrorDetails()
		{
            base.Descriptor = Localizable.Commands.PreviewCommandShowErrorInfo;
            base.ToolbarImage = (base.MenuImage = IconManager.GetImage(Localizable.Images.Execute16));
			base.IsCheckable = true;
		}

		/// <summary>
		/// Shows as unchecked while a preview runs, even when the error trace is showing.
		/// </summary>
		public override bool Checked
		{
			get
			{
				DataPreviewControlWPF previewControl = GetPreviewControl();
				return previewControl != null && !previewControl.IsPreviewRunning && previewControl.CanShowErrorText() && previewControl.IsShowingErrorTrace();
			}
		}

		public override bool Enabled
		{
			get
			{
				DataPreviewControlWPF previewControl = GetPreviewControl();
				return previewControl != null && !previewControl.IsPreviewRunning && previewControl.CanShowErrorText();
			}
		}

		/// <summary>
		/// The preview control tracks the on/off state itself; this command only asks it to flip.
		/// </summary>
		protected override void Perform()
		{
			DataPreviewControlWPF previewControl = GetPreviewControl();
			if (previewControl != null)
			{
				previewControl.ToggleShowErrorText();
			}
		}
	}
}
