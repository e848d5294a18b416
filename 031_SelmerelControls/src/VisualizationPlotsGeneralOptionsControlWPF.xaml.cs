/*
 * Shows the general plot options of a visualization item as five check boxes and writes each
 * change straight back to the item. RefreshView copies the values and the Supports* capability
 * flags from the item's PlotProperties into the boxes while _ModifiedByRefresh is set. Each box
 * routes both Checked and Unchecked to one handler, and every handler ignores changes made while
 * that flag is set. The zoom-scaling box is shown only while data zoom is enabled and supported,
 * and the sorted-input box shows the inverse of SortInput.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Visualization;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for VisualizationPlotsGeneralOptionsControlWPF.xaml
    /// </summary>
    public partial class VisualizationPlotsGeneralOptionsControlWPF : BaseDataFlowItemEditorControlWPF
    {
        public VisualizationPlotsGeneralOptionsControlWPF()
        {
            InitializeComponent();

            checkBoxScaleAxes.Checked += CheckBoxScaleAxes_CheckedChanged;
            checkBoxScaleAxes.Unchecked += CheckBoxScaleAxes_CheckedChanged;

            checkBoxInvertedGraph.Checked += CheckBoxInvertedGraph_CheckedChanged;
            checkBoxInvertedGraph.Unchecked += CheckBoxInvertedGraph_CheckedChanged;

            checkBoxEnableZoom.Checked += CheckBoxEnableZoom_CheckedChanged;
            checkBoxEnableZoom.Unchecked += CheckBoxEnableZoom_CheckedChanged;

            checkBoxSortedInput.Checked += CheckBoxSortInput_CheckedChanged;
            checkBoxSortedInput.Unchecked += CheckBoxSortInput_CheckedChanged;

            checkBoxAllowZoomScaling.Checked += CheckBoxAllowZoomScaling_CheckedChanged;
            checkBoxAllowZoomScaling.Unchecked += CheckBoxAllowZoomScaling_CheckedChanged;
        }

        /// <summary>
        /// Every handler assumes Action implements ISupportsVisualization; any other object fails
        /// the cast.
        /// </summary>
        private ISupportsVisualization CurrentInstance => (ISupportsVisualization)Action;

        protected override void RefreshView()
        {
            _ModifiedByRefresh = true;

            checkBoxScaleAxes.IsChecked = CurrentInstance.PlotProperties.ScaleAxes;
            checkBoxScaleAxes.IsEnabled = CurrentInstance.PlotProperties.SupportsScaling;

            checkBoxInvertedGraph.IsChecked = CurrentInstance.PlotProperties.IsInverted;
            checkBoxInvertedGraph.IsEnabled = CurrentInstance.PlotProperties.SupportsInverted;

            checkBoxEnableZoom.IsChecked = CurrentInstance.PlotProperties.EnableDataZoom;
            checkBoxEnableZoom.IsEnabled = CurrentInstance.PlotProperties.SupportsDataZoom;

            checkBoxAllowZoomScaling.IsChecked = CurrentInstance.PlotProperties.FilterZoom;
            // Hidden rather than Collapsed keeps the box's layout space, so the surrounding
            // controls do not move when zoom is toggled.
            checkBoxAllowZoomScaling.Visibility = (CurrentInstance.PlotProperties.EnableDataZoom && CurrentInstance.PlotProperties.SupportsZoomScaling) ? Visibility.Visible : Visibility.Hidden;

           
      // The box reads as "input already sorted": checked means SortInput is false. When the plot
      // does not need sorting, the box is disabled and unchecked, and SortInput is left unchanged.
      checkBoxSortedInput.IsEnabled = CurrentInstance.PlotProperties.NeedsSorting;

            if(checkBoxSortedInput.IsEnabled)
      {
        checkBoxSortedInput.IsChecked = !CurrentInstance.SortInput;
      }
      else
      {
        checkBoxSortedInput.IsChecked = false;
      }

            checkBoxScaleAxes.IsEnabled = CurrentInstance.PlotProperties.SupportsScaling;
            checkBoxScaleAxes.IsChecked = CurrentInstance.PlotProperties.ScaleAxes;

            _ModifiedByRefresh = false;
        }

        protected override void LocalizeStrings()
        {
            // Only defers to the base class; no strings of this control are localized here.
            base.LocalizeStrings();
        }

        private void CheckBoxInvertedGraph_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // IsChecked.Value assumes a two-state box, since reading Value from a null IsChecked
            // throws InvalidOperationException.
            CurrentInstance.PlotProperties.IsInverted = checkBoxInvertedGraph.IsChecked.Value;
        }

        private void CheckBoxEnableZoom_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            CurrentInstance.PlotProperties.EnableDataZoom = checkBoxEnableZoom.IsChecked.Value;
            // Updates the zoom-scaling box at once, using the same visibility rule as RefreshView,
            // so it appears only while zoom is on and supported.
            checkBoxAllowZoomScaling.Visibility = (checkBoxEnableZoom.IsChecked.Value && CurrentInstance.PlotProperties.SupportsZoomScaling) ? Visibility.Visible : Visibility.Hidden;
        }

        private void CheckBoxSortInput_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // The value is inverted on write as well, matching RefreshView: unchecking the box
            // turns sorting on.
            CurrentInstance.SortInput = !checkBoxSortedInput.IsChecked.Value;
        }

        private void CheckBoxAllowZoomScaling_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            CurrentInstance.PlotProperties.FilterZoom = checkBoxAllowZoomScaling.IsChecked.Value;

            // The tooltip is shown only when the option is turned on, not when it is turned off.
            if (checkBoxAllowZoomScaling.IsChecked.Value)
            {
                ShowTooltip((CheckBox)sender);
            }
        }

        private void CheckBoxScaleAxes_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            CurrentInstance.PlotProperties.ScaleAxes = checkBoxScaleAxes.IsChecked.Value;
        }

        /// <summary>
        /// Takes the checkbox's ToolTip when it holds a ToolTip object, or else a new one, sets
        /// that tooltip's show duration to 2000 ms, and enables tooltips on the checkbox.
        /// </summary>
        private void ShowTooltip(CheckBox checkbox)
        {
            var tooltip = checkbox.ToolTip as ToolTip ?? new ToolTip();

            // Set the duration to your desired value
            int duration = 2000; // 2000 milliseconds = 2 seconds

            ToolTipService.SetShowDuration(tooltip, duration);
            ToolTipService.SetIsEnabled(checkbox, true);
        }
    }
}
