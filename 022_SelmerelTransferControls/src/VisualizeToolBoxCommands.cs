/*
 * Defines the toolbar and menu commands for a chart visualization control, plus a trend-line label
 * and combo box. Most commands just supply a short script call as CommandText, and that string is
 * handed to the control's RunScript. The toggle commands pair that script with a boolean flag on
 * the control: Checked reads the flag live, and ModifyCommand flips it and sets the tooltip to
 * name the opposite action. Where Perform is overridden, the script runs first and ModifyCommand
 * second, so the flag changes only after the chart has been told to change. The trend-line combo
 * fills its items from the TrendLineType enum, keeps its selection in step with the control, and
 * sends a SetRegressionType script when the user picks a type.
 */
using System;
using System.Windows.Forms;
using System.Xaml;

using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.TransferControls.Data_Preview;
using Selmerel.TransferControls.Data_Visualize;
using Selmerel.UserInterface.Enums;
using Selmerel.Visualization;
using Selmerel.WindowsControls;

using TrendLineType = Selmerel.Visualization.TrendLineType;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Switches the data-prep chart between bar and line display, tracked by the control's ShowBar
	/// flag.
	/// </summary>
	public class VisualizeCommandToggleBarLineWPF : VisualizeCommandToolboxBaseWPF
    {
        public VisualizeCommandToggleBarLineWPF(DataPrepVisualizationControlWPF dataVisualizationControl)
            : base(dataVisualizationControl)
        {
            this.Name = "VisualizeCommandToggleBarLine";
            // The constructor forces bar mode on the control it is given, so building this command
            // resets ShowBar to true whatever the control held before.
            dataVisualizationControl.ShowBar = true;
            this.Descriptor = Localization.Localizable.Commands.VisualizeCommandToggleBarLine;
            var icon = IconManager.GetImage(Localization.Localizable.Images.VisualizeCommandLineBarToggle);
            object image = icon;
            this.MenuImage = icon;
            this.ToolbarImage = image;
            this.IsCheckable = true;
        }

        protected override string CommandText
        {
            // Passed unchanged to RunScript; the trailing semicolon is part of the script
            // statement.
            get { return "ToggleBarLine();"; }
        }

        public override bool Checked
        {
            // Comparing with true turns a missing control (null) into false, so the button shows
            // unchecked instead of throwing.
            get { return GetDataPrepVisualizeControlWPF()?.ShowBar == true; }
        }

        public override bool Enabled 
        { 
            // The button stays disabled until the control reports that a visualization has been
            // executed, so there is a chart to toggle.
            get { return GetDataPrepVisualizeControlWPF()?.VisualizationExecuted == true; }
        }

        protected override void Perform()
        {
            DataPrepVisualizationControlWPF dataVisualizationControl = GetDataPrepVisualizeControlWPF();
            if (dataVisualizationControl != null)
            {
                // The chart is switched by the script first; the flag below is flipped only
                // afterwards.
                dataVisualizationControl.RunScript(this.CommandText);
            }
            // Called even when no control was found; ModifyCommand makes its own null check and
            // then does nothing.
            this.ModifyCommand();
        }


		protected override void ModifyCommand()
		{
			DataPrepVisualizationControlWPF dataVisualizationControl = GetDataPrepVisualizeControlWPF();
			if (dataVisualizationControl == null)
			{
				return;
			}

			// Trace: ShowBar starts true from the constructor, and the first click flips it to
			// false, so the tooltip offers "To Bar Chart"; a second click restores true and "To
			// Line Chart".
			dataVisualizationControl.ShowBar = !dataVisualizationControl.ShowBar;
			this.TooltipText = dataVisualizationControl.ShowBar ? "To Line Chart" : "To Bar Chart";
		}
	}


    public class VisualizeCommandToggleStackTileWPF : VisualizeCommandToolboxBaseWPF
    {
        public VisualizeCommandToggleStackTileWPF(DataPrepVisualizationControlWPF dataVisualizationControl)
            : base(dataVisualizationControl)
        {
            this.Name = "VisualizeCommandToggleStackTile";
            // Unlike the bar/line toggle, this starts the control in tile mode (ShowStack false),
            // so the first click sets ShowStack true and the tooltip reads "To Tile".
            dataVisualizationControl.ShowStack = false;

            this.Descriptor = Localization.Localizable.Commands.VisualizeCommandToggleStackTile;
            var icon = IconManager.GetImage(Localization.Localizable.Images.VisualizeCommandTileStackToggle);
            object image = icon;
            this.MenuImage = icon;
            this.ToolbarImage = image;
            this.IsCheckable = true;
        }

        protected override string CommandText
        {
            get { return "ToggleStackTile();"; }
        }

        public override bool Checked
        {
            get { return GetDataPrepVisualizeControlWPF()?.ShowStack == true; }
        }

        public override bool Enabled 
        { 
            get { return GetDataPrepVisualizeControlWPF()?.VisualizationExecuted == true; }
        }

        protected override void Perform()
        {
            DataPrepVisualizationControlWPF dataVisualizationControl = GetDataPrepVisualizeControlWPF();
            if (dataVisualizationControl != null)
            {
                dataVisualizationControl.RunScript(this.CommandText);
            }
            this.ModifyCommand();
        }

        protected override void ModifyCommand()
        {
            DataPrepVisualizationControlWPF dataVisualizationControl = GetDataPrepVisualizeControlWPF();
            if (dataVisualizationControl == null)
            {
                return;
            }

			dataVisualizationControl.ShowStack = !dataVisualizationControl.ShowStack;
			this.TooltipText = dataVisualizationControl.ShowStack ? "To Tile" : "To Stack";
		}
	}


	public class VisualizeCommandToggleLegendsWPF : VisualizeCommandToolboxBaseWPF
	{
		/// <summary>
		/// Accepts the base control type, so it works with any visualization control and not only
		/// the data-prep one.
		/// </summary>
		public VisualizeCommandToggleLegendsWPF(VisualizationControlBaseWPF dataVisualizationControl)
			: base(dataVisualizationControl)
		{
			this.Name = "VisualizeCommandToggleLegends";
			this.Descriptor = Localization.Localizable.Commands.VisualizeCommandToggleLegends;
			var icon = IconManager.GetImage(Localization.Localizable.Images.VisualizeCommandToggleLegends);
			object image = icon;
			this.MenuImage = icon;
			this.ToolbarImage = image;
			this.IsCheckable = true;
		}

		protected override string CommandText
		{
			get { return "ToggleLegends();"; }
		}

		public override bool Checked
		{
			// Checked follows the control's live ShowLegends value, so it stays right even if
			// another path changes the flag.
			get { return GetVisualizeControl()?.ShowLegends == true; }
		}

		protected override void ModifyCommand()
		{
			var visualizeControl = VisualizationControlBase;
			if (visualizeControl == null)
			{
				return;
			}

			// Flips the legend flag first, so the tooltip and the dependent commands below both
			// see the new value.
			visualizeControl.ShowLegends = !visualizeControl.ShowLegends;

			if (visualizeControl.ShowLegends)
			{
				this.TooltipText = "Hide Legends";
			}
			else
			{
				this.TooltipText = "Show Legends";
			}
			// Passes the new ShowLegends value so the select-all and unselect-all legend commands
			// named here follow it: legends shown means they are enabled, hidden means disabled.
			EnableDependentCommands(visualizeControl, visualizeControl.ShowLegends, new string[] { "Preview.VisualizeCommandSelectAllLegends", "Preview.VisualizeCommandUnselectAllLegends" });
		}
	}

	public class VisualizeCommandGlobalViewWPF : VisualizeCommandToolboxBaseWPF
	{
		/// <summary>
		/// Built without a control argument, so the control comes only from
		/// GetDataPrepVisualizeControlWPF at run time.
		/// </summary>
		public VisualizeCommandGlobalViewWPF()
		{
			this.Name = "VisualizeCommandGlobalView";
			this.Descriptor = Localization.Localizable.Commands.VisualizeCommandGlobalView;
			var icon = IconManager.GetImage(Localization.Localizable.Images.VisualizeCommandGlobalView);
			object image = icon;
			this.MenuImage = icon;
			this.ToolbarImage = image;
		}

		protected override string CommandText
		{
			// No script is sent; Perform does the work directly on the control.
			get { return string.Empty; }
		}
		public override bool Enabled
		{
			get { return GetDataPrepVisualizeControlWPF()?.VisualizationExecuted == true; }
		}

		protected override void Perform()
		{
			DataPrepVisualizationControlWPF dataVisualizationControl = GetDataPrepVisualizeControlWPF();
			// Does nothing when there is no control or no global HTML path, so the current view is
			// left as is.
			if (dataVisualizationControl != null && dataVisualizationControl.GlobalHTMLFilePath != null)
			{
				// The plot type is set before the path, so it is already in place when
				// PerformSetHTMLFilePath runs.
				dataVisualizationControl.PlotType = "StackedBarDataPrep";
				dataVisualizationControl.PerformSetHTMLFilePath(dataVisualizationControl.GlobalHTMLFilePath);
			}
		}
	}

	public class VisualizeCommandExpandViewWPF : VisualizeCommandToolboxBaseWPF
	{
		public VisualizeCommandExpandViewWPF()
		{
			this.Name = "VisualizeCommandExpandView";
			this.Descriptor = Localization.Localizable.Commands.VisualizeCommandExpandView;
			var icon = IconManager.GetImage(Localization.Localizable.Images.VisualizeCommandExpandView);
			object image = icon;
			this.MenuImage = icon;
			this.ToolbarImage = image;
		}

		protected override string CommandText
		{
			get { return string.Empty; }
		}

		public override bool Enabled
		{
			get { return GetDataPrepVisualizeControlWPF()?.VisualizationExecuted == true; }
		}
		
		protected override void Perform()
		{
			var dataVisualizationControl = GetDataPrepVisualizeControlWPF();
			// Adds the chart's current HTML page as a view in the shared expanded form returned by
			// GetForm.
			ExpandedVisualizeFormWPF.GetForm.AddView(dataVisualizationControl.CurrentHtmlPath);
		}
	}

	/// <summary>
	/// Only supplies a script; it has no Checked or ModifyCommand, so it is a plain button with no
	/// tracked state.
	/// </summary>
	public class VisualizeCommandMoveBackWPF : VisualizeCommandToolboxBaseWPF
	{
		public VisualizeCommandMoveBackWPF(VisualizationControlBaseWPF dataVisualizationControl)
			: base(dataVisualizationControl)
		{
            this.Name = "VisualizeCommandMoveBack";
			this.Descriptor = Localization.Localizable.Commands.VisualizeCommandMoveBack;
			var icon = IconManager.GetImage(Localization.Localizable.Images.Previous16);
			object image = icon;
			this.MenuImage = icon;
			this.ToolbarImage = image;
		}

		protected override string CommandText
		{
			get { return "MoveBack();"; }
		}
	}

	public class VisualizeCommandScaleAxesWPF : VisualizeCommandToolboxBaseWPF
	{
		public VisualizeCommandScaleAxesWPF(VisualizationControlBaseWPF dataVisualizationControl)
			: base(dataVisualizationControl)
		{
			// The descriptor is chosen once, from the axis state at construction: true gives the
			// "original axes" text, false gives "scale axes". Later clicks change only the
			// tooltip. The control must already be available here, since it is read without a null
			// check.
			var commandDesc = GetVisualizeControl().ScaleAxes ?
				Localization.Localizable.Commands.VisualizeCommandOriginalAxes :
				Localization.Localizable.Commands.VisualizeCommandScaleAxes;

            this.Name = "VisualizeCommandScaleAxes";
			this.Descriptor = commandDesc;
			var icon = IconManager.GetImage(Localization.Localizable.Images.VisualizeCommandScaleAxes);
			object image = icon;
			this.MenuImage = icon;
			this.ToolbarImage = image;
			this.IsCheckable = true;
		}

		protected override string CommandText
		{
			get { return "ScaleAxes();"; }
		}

		public override bool Checked
		{
			get { return GetVisualizeControl()?.ScaleAxes == true; }
		}

		protected override void ModifyCommand()
		{
			var visualizeControl = GetVisualizeControl();
			if (visualizeControl == null)
			{
				return;
			}

			// Flips ScaleAxes so Checked and the tooltip match the new state; true offers
			// "Original Axes" as the next action.
			visualizeControl.ScaleAxes = !visualizeControl.ScaleAxes;

			if (visualizeControl.ScaleAxes)
			{
				this.TooltipText = "Original Axes";
			}
			else
			{
				this.TooltipText = "Scale Axes";
			}
		}
	}

	public class VisualizeCommandToggleZoomWPF : VisualizeCommandToolboxBaseWPF
	{
		public VisualizeCommandToggleZoomWPF(VisualizationControlBaseWPF dataVisualizationControl)
			: base(dataVisualizationControl)
		{
			// As with axis scaling, the descriptor reflects the zoom state at construction only;
			// afterwards the tooltip tracks each toggle.
			var commandDesc = GetVisualizeControl().EnableDataZoom ?
				Localization.Localizable.Commands.VisualizeCommandDisableZoom :
				Localization.Localizable.Commands.VisualizeCommandEnableZoom;
            this.Name = "VisualizeCommandToggleZoom";
			this.Descriptor = commandDesc;
			var icon = IconManager.GetImage(Localization.Localizable.Images.VisualizeCommandToggleZoom);
			object image = icon;
			this.MenuImage = icon;
			this.ToolbarImage = image;
			this.IsCheckable = true;
		}

		protected override string CommandText
		{
			get { return "ToggleZoom();"; }
		}

		public override bool Checked
		{
			get { return GetVisualizeControl()?.EnableDataZoom == true; }
		}

		protected override void ModifyCommand()
		{
			var visualizeControl = GetVisualizeControl();
			if (visualizeControl == null)
			{
				return;
			}

			// Flips EnableDataZoom; the tooltip then names the opposite action, so enabled zoom
			// shows "Disable Data Zoom".
			visualizeControl.EnableDataZoom = !visualizeControl.EnableDataZoom;

			if (visualizeControl.EnableDataZoom)
			{
				this.TooltipText = "Disable Data Zoom";
			}
			else
			{
				this.TooltipText = "Enable Data Zoom";
			}
		}
	}

	public class VisualizeCommandToggleZoomInWPF : VisualizeCommandToolboxBaseWPF
	{
		public VisualizeCommandToggleZoomInWPF(VisualizationControlBaseWPF dataVisualizationControl)
			: base(dataVisualizationControl)
		{
			var visualizeControl = GetVisualizeControl();
            this.Name = "VisualizeCommandToggleZoomIn";

			this.Descriptor = Localization.Localizable.Commands.VisualizeCommandZoomIn;
			var icon = IconManager.GetImage(Localization.Localizable.Images.ZoomIn16);
			object image = icon;
			this.MenuImage = icon;
			this.ToolbarImage = image;
		}

		protected override string CommandText
		{
			// The script name is lower-case as written and goes to RunScript unchanged.
			get { return "zoomin();"; }
		}
	}

	public class VisualizeCommandToggleZoomOutWPF : VisualizeCommandToolboxBaseWPF
	{
		public VisualizeCommandToggleZoomOutWPF(VisualizationControlBaseWPF dataVisualizationControl)
			: base(dataVisualizationControl)
		{
			var visualizeControl = GetVisualizeControl();
            this.Name = "VisualizeCommandToggleZoomOut";

			this.Descriptor = Localization.Localizable.Commands.VisualizeCommandZoomOut;
			var icon = IconManager.GetImage(Localization.Localizable.Images.ZoomOut16);
			object image = icon;
			this.MenuImage = icon;
			this.ToolbarImage = image;
		}

		protected override string CommandText
		{
			get { return "zoomout();"; }
		}
	}

	public class VisualizeCommandSelectUnselectLegendsWPF : VisualizeCommandToolboxBaseWPF
	{
		public VisualizeCommandSelectUnselectLegendsWPF()
		{
			// The command's Name differs from its class name, so anything looking it up must use
			// this string.
			this.Name = "VisualizeCommandShowHideLegends";
			this.Descriptor = Localization.Localizable.Commands.VisualizeCommandSelectUnselectLegends;
			var icon = IconManager.GetImage(Localization.Localizable.Images.VisualizeCommandShowHideLegends);
			object image = icon;
			this.MenuImage = icon;
			this.ToolbarImage = image;
		}

		protected override string CommandText
		{
			get { return "SelectUnselectLegends();"; }
		}
	}

	public class VisualizeCommandSelectAllLegendsWPF : VisualizeCommandToolboxBaseWPF
	{
		public VisualizeCommandSelectAllLegendsWPF(VisualizationControlBaseWPF dataVisualizationControl)
			: base(dataVisualizationControl)
		{
			this.Name = "VisualizeCommandSelectAllLegends";
			this.Descriptor = Localization.Localizable.Commands.VisualizeCommandSelectAllLegends;
			// Reuses the show/hide legends icon, while the unselect-all command below has its own
			// image.
			var icon = IconManager.GetImage(Localization.Localizable.Images.VisualizeCommandShowHideLegends);
			object image = icon;
			this.MenuImage = icon;
			this.ToolbarImage = image;
		}

		protected override string CommandText
		{
			get { return "SelectAllLegends();"; }
		}
	}

	public class VisualizeCommandUnselectAllLegendsWPF : VisualizeCommandToolboxBaseWPF
	{
		public VisualizeCommandUnselectAllLegendsWPF(VisualizationControlBaseWPF dataVisualizationControl)
			: base(dataVisualizationControl)
		{
			this.Name = "VisualizeCommandUnselectAllLegends";
			this.Descriptor = Localization.Localizable.Commands.VisualizeCommandUnselectAllLegends;
			var icon = IconManager.GetImage(Localization.Localizable.Images.VisualizeCommandUnselectAllLegends);
			object image = icon;
			this.MenuImage = icon;
			this.ToolbarImage = image;
		}

		protected override string CommandText
		{
			get { return "UnselectAllLegends();"; }
		}
	}

	public class VisualizeCommandToggleXAxisLabelsWPF : VisualizeCommandToolboxBaseWPF
	{
		/// <summary>
		/// The X and Y axis label commands take no control and are not checkable; they only send
		/// their script.
		/// </summary>
		public VisualizeCommandToggleXAxisLabelsWPF()
		{
			this.Name = "VisualizeCommandToggleXAxisLabels";
			this.Descriptor = Localization.Localizable.Commands.VisualizeCommandToggleXAxisLabels;
			var icon = IconManager.GetImage(Localization.Localizable.Images.VisualizeCommandToggleXAxisLabels);
			object image = icon;
			this.MenuImage = icon;
			this.ToolbarImage = image;
		}

		protected override string CommandText
		{
			get { return "ToggleXAxisLabels();"; }
		}
	}

	public class VisualizeCommandToggleYAxisLabelsWPF : VisualizeCommandToolboxBaseWPF
	{
		public VisualizeCommandToggleYAxisLabelsWPF()
		{
			this.Name = "VisualizeCommandToggleYAxisLabels";
			this.Descriptor = Localization.Localizable.Commands.VisualizeCommandToggleYAxisLabels;
			var icon = IconManager.GetImage(Localization.Localizable.Images.VisualizeCommandToggleYAxisLabels);
			object image = icon;
			this.MenuImage = icon;
			this.ToolbarImage = image;
		}

		protected override string CommandText
		{
			get { return "ToggleYAxisLabels();"; }
		}
	}

	public class VisualizeCommandToggleAxisLabelsWPF : VisualizeCommandToolboxBaseWPF
	{
		public VisualizeCommandToggleAxisLabelsWPF(VisualizationControlBaseWPF dataVisualizationControl)
			: base(dataVisualizationControl)
		{
			this.Name = "VisualizeCommandToggleAxisLabels";
			this.Descriptor = Localization.Localizable.Commands.VisualizeCommandToggleAxisLabels;
			var icon = IconManager.GetImage(Localization.Localizable.Images.VisualizeCommandToggleAxisLabels);
			object image = icon;
			this.MenuImage = icon;
			this.ToolbarImage = image;
			this.IsCheckable = true;
		}

		protected override string CommandText
		{
			get { return "ToggleAxisLabels();"; }
		}

		public override bool Checked
		{
            get { return GetVisualizeControl()?.ShowAxisLabels == true; }
		}

		/// <summary>
		/// Flips ShowAxisLabels, and the tooltip offers the reverse action: true gives "Hide Axis
		/// Labels".
		/// </summary>
		protected override void ModifyCommand()
		{
			var visualizeControl = GetVisualizeControl();
			if (visualizeControl == null)
			{
				return;
			}

            visualizeControl.ShowAxisLabels = !visualizeControl.ShowAxisLabels;

			if (visualizeControl.ShowAxisLabels)
			{
				this.TooltipText = "Hide Axis Labels";
			}
			else
			{
				this.TooltipText = "Show Axis Labels";
			}
		}
	}

	public class VisualizeCommandTogglePlotLabelsWPF : VisualizeCommandToolboxBaseWPF
	{
		public VisualizeCommandTogglePlotLabelsWPF(VisualizationControlBaseWPF dataVisualizationControl)
			: base(dataVisualizationControl)
		{
			// Reads ShowPlotLabels once at construction to choose between the hide and show
			// descriptors.
			var commandDesc = GetVisualizeControl().ShowPlotLabels ?
				Localization.Localizable.Commands.VisualizeCommandHidePlotLabels :
				Localization.Localizable.Commands.VisualizeCommandShowPlotLabels;
            this.Name = "VisualizeCommandTogglePlotLabels";
			this.Descriptor = commandDesc;
			var icon = IconManager.GetImage(Localization.Localizable.Images.VisualizeCommandTogglePlotLabels);
			object image = icon;
			this.MenuImage = icon;
			this.ToolbarImage = image;
			this.IsCheckable = true;
		}

		protected override string CommandText
		{
			get { return "TogglePlotLabels();"; }
		}

		public override bool Checked
		{
            get { return GetVisualizeControl()?.ShowPlotLabels == true; }
		}

		protected override void ModifyCommand()
		{
			var visualizeControl = GetVisualizeControl();
			if (visualizeControl == null)
			{
				return;
			}

            visualizeControl.ShowPlotLabels = !visualizeControl.ShowPlotLabels;

			if (visualizeControl.ShowPlotLabels)
			{
				this.TooltipText = "Hide Plot Labels";
			}
			else
			{
				this.TooltipText = "Show Plot Labels";
			}
		}
	}

	/// <summary>
	/// Sends the same TogglePlotLabels script and flips the same ShowPlotLabels flag as the
	/// plot-label command above, so toggling either one changes the Checked state of both. Only its
	/// texts differ.
	/// </summary>
	public class VisualizeCommandToggleDataLabelsWPF : VisualizeCommandToolboxBaseWPF
	{
		public VisualizeCommandToggleDataLabelsWPF(VisualizationControlBaseWPF dataVisualizationControl)
			: base(dataVisualizationControl)
		{
			var commandDesc = GetVisualizeControl().ShowPlotLabels ?
				Localization.Localizable.Commands.VisualizeCommandHideDataLabels :
				Localization.Localizable.Commands.VisualizeCommandShowDataLabels;
			this.Name = "VisualizeCommandToggleDataLabels";
			this.Descriptor = commandDesc;
			var icon = IconManager.GetImage(Localization.Localizable.Images.VisualizeCommandToggleDataLabels);
			object image = icon;
			this.MenuImage = icon;
			this.ToolbarImage = image;
			this.IsCheckable = true;
		}


		protected override string CommandText
		{
			get { return "TogglePlotLabels();"; }
		}

		public override bool Checked
		{
            get { return GetVisualizeControl()?.ShowPlotLabels == true; }
		}

		protected override void ModifyCommand()
		{
			var visualizeControl = GetVisualizeControl();
			if (visualizeControl == null)
			{
				return;
			}

            visualizeControl.ShowPlotLabels = !visualizeControl.ShowPlotLabels;

			if (visualizeControl.ShowPlotLabels)
			{
				this.TooltipText = "Hide Data Labels";
			}
			else
			{
				this.TooltipText = "Show Data Labels";
			}
		}
	}

	/// <summary>
	/// The data-prep variant keeps its own ShowDataLabels flag and sends a separate
	/// TogglePlotLabelsDP script, so it is independent of the plot-label flag.
	/// </summary>
	public class VisualizeCommandToggleDataLabelsDataPrepWPF : VisualizeCommandToolboxBaseWPF
	{
		public VisualizeCommandToggleDataLabelsDataPrepWPF(DataPrepVisualizationControlWPF dataVisualizationControl)
			: base(dataVisualizationControl)
		{
			var dataPrepVisualizeControl = GetDataPrepVisualizeControlWPF();
			// Always starts with the "show" descriptor, whatever the control's current
			// ShowDataLabels value.
			var commandDesc = Localization.Localizable.Commands.VisualizeCommandShowDataLabels;
			this.Name = "VisualizeCommandToggleDataLabels";
			this.Descriptor = commandDesc;
			var icon = IconManager.GetImage(Localization.Localizable.Images.VisualizeCommandToggleDataLabels);
			object image = icon;
			this.MenuImage = icon;
			this.ToolbarImage = image;
			this.IsCheckable = true;
		}

		protected override string CommandText
		{
			get { return "TogglePlotLabelsDP();"; }
		}

		public override bool Enabled
		{
            // The && stops at the first test, so the second lookup runs only once a control exists
            // and has executed. Data labels are offered only while the chart is in bar mode
            // (ShowBar true).
            get { return GetDataPrepVisualizeControlWPF()?.VisualizationExecuted == true && GetDataPrepVisualizeControlWPF().ShowBar; }
		}
		public override bool Checked
		{
            get { return GetDataPrepVisualizeControlWPF()?.ShowDataLabels == true; }
		}

		protected override void Perform()
		{
            DataPrepVisualizationControlWPF dataVisualizationControl = GetDataPrepVisualizeControlWPF();
            if (dataVisualizationControl != null)
            {
                // As with the other data-prep toggles, the script runs before the flag is flipped.
                dataVisualizationControl.RunScript(this.CommandText);
            }
            this.ModifyCommand();
		}

        protected override void ModifyCommand()
        {
			var dataPrepVisualizeControl = GetDataPrepVisualizeControlWPF();
			if (dataPrepVisualizeControl == null)
			{
				return;
			}

			// Flips ShowDataLabels, and the tooltip names the next action: true gives "Hide Data
			// Labels".
			dataPrepVisualizeControl.ShowDataLabels = !dataPrepVisualizeControl.ShowDataLabels;
			if (dataPrepVisualizeControl.ShowDataLabels)
			{
				this.TooltipText = "Hide Data Labels";
			}
			else
			{
				this.TooltipText = "Show Data Labels";
			}
		}
	}

	public class VisualizeCommandToolboxTrendLineLabelWPF : ToolBarLabelCommand
	{
		public VisualizeCommandToolboxTrendLineLabelWPF()
			: base("Trend Line", "Trend Line", Localization.Localizable.Menu.TrendLine, -1)
		{
		}
	}

	public class VisualizeCommandToolboxTrendLineComboWPF : VisualizeCommandToolboxComboBaseWPF
	{
		/// <summary>
		/// Set while the code itself changes SelectedIndex, so the change handler can tell a
		/// refresh from a user choice and skip sending a script.
		/// </summary>
		private bool _ModifiedByRefresh;

		public VisualizeCommandToolboxTrendLineComboWPF()
			: base("Trend Line", "Trend Line", Localization.Localizable.Menu.TrendLine)
		{
			Style = SelmerelBarComboBoxCommandStyle.Normal;
			// The handler is attached before FillCombo runs, so the initial selection raises the
			// event too, which is why the refresh guard is needed.
			SelectedIndexChanged += combo_SelectedIndexChanged;
			ToolTipEnabled = true;
			Enabled = true;
			ToolTipText = Localization.Localizable.Menu.TrendLine;
			this.FillCombo();
		}

		string CommandText
		{
			// Verbatim string in which the doubled quotes become literal quotes; {0} takes the
			// lower-cased type name. A member named Foo would produce SetRegressionType("foo");.
			get { return @"SetRegressionType(""{0}"");"; }
		}

		/// <summary>
		/// Items must be added before the index is set, because SelectedIndex can only point at an
		/// existing item.
		/// </summary>
		public void FillCombo()
		{
			this.AddRegressionTypesToList();
			this.InitializeRegressionType();
		}

		private void AddRegressionTypesToList()
		{
			// Clearing first lets FillCombo be called again without listing each type twice.
			this.Items.Clear();
			// Items follow the order Enum.GetValues returns. Elsewhere, item position is cast
			// straight to TrendLineType, so position i matches value i only while the enum's
			// values run 0, 1, 2 and so on without gaps.
			foreach (TrendLineType RegressionType in Enum.GetValues(typeof(TrendLineType)))
			{
				this.Items.Add(EnumProcessor.GetDescription(RegressionType));
			}
		}

		private void InitializeRegressionType()
		{
			VisualizationControlBaseWPF vizControl = GetVisualizeControl();
			this._ModifiedByRefresh = true;
			// Selects the item whose position equals the control's current trend-line value; the
			// flag around this line stops the handler from sending the choice back as a script.
			this.SelectedIndex = (int)vizControl.TrendLineType;
			this._ModifiedByRefresh = false;
		}

		private void combo_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this._ModifiedByRefresh)
			{
				return;
			}

			// Any failure while sending the script or storing the type is shown to the user in a
			// message box, instead of escaping from the combo's event.
			try
			{
				var vizControl = GetVisualizeControl();
				// Turns the selected position back into the enum value, then into its lower-case
				// name. For example, position 2 becomes (TrendLineType)2, and its name is
				// lower-cased for the script.
				string RegressionType = ((TrendLineType)SelectedIndex).ToString().ToLower();
				if (vizControl != null)
				{
					// The script runs before the new type is stored on the control, matching the
					// script-first order of the toggle commands.
					vizControl.RunScript(string.Format(CommandText, RegressionType));
				}
				// Stores the chosen type, so a later FillCombo selects the same item again.
				vizControl.TrendLineType = (TrendLineType)this.SelectedIndex;
			}
			catch (Exception ex)
			{
				InfoBoxWPF.Show(ex.Message);
			}
		}
	}
}
