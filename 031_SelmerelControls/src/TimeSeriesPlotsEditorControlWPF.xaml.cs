/*
 * Edits the time-series plot settings of a dataflow item: the plot type, the grouping frequency
 * and the aggregate type, along with a per-type plot-properties panel. RefreshView loads the combo
 * boxes from the item while the _ModifiedByRefresh flag is set, then rebuilds the properties
 * panel. The selection handlers write the user's choices back into the same item. Changing the
 * plot type replaces the item's PlotProperties with a fresh object and rebuilds the panel through
 * CreatePlotPropertiesControl, which removes the old panel from rootPanel before adding the new
 * one. The aggregate-type combo is enabled only while a grouping frequency other than None is
 * chosen.
 */
using Selmerel.BaseControls.UIHelper;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for TimeSeriesPlotsEditorControlWPF.xaml
    /// </summary>
    public partial class TimeSeriesPlotsEditorControlWPF : PlotsEditorControlWPF
    {
        public TimeSeriesPlotsEditorControlWPF()
        {
            InitializeComponent();
            enumComboBoxPlotType.SelectionChanged+=EnumComboBoxPlotType_SelectedIndexChanged;
        }

        /// <summary>
        /// Casts the editor's Action to the time-series item, so every member below assumes Action
        /// holds a DataflowItemDataTimeSeriesPlots; any other object fails the cast with
        /// InvalidCastException.
        /// </summary>
        private DataflowItemDataTimeSeriesPlots CurrentInstance => (DataflowItemDataTimeSeriesPlots)Action;

        protected override void RefreshView()
        {
            base.RefreshView();

            // Set while the combos are loaded so that EnumComboBoxPlotType_SelectedIndexChanged
            // ignores the selection made here and does not replace PlotProperties; it is cleared
            // again at the end.
            _ModifiedByRefresh = true;

            enumComboBoxPlotType.EnumType = typeof(PlotType);
            // Only these four plot types can be chosen, matching the four cases the plot-type
            // handler knows how to create.
            enumComboBoxPlotType.EnumFilter = new List<object>
            {
                PlotType.Seasonal,
                PlotType.Decomposition,
                PlotType.Autocorrelation,
                PlotType.TimeSeriesLine
            };
            // The combo holds descriptions rather than enum values, so the current type is
            // selected by its description text; the handler maps that text back with
            // GetValueForDescription.
            enumComboBoxPlotType.SelectedItem = EnumProcessor.GetDescription(typeof(PlotType), CurrentInstance.PlotProperties.plotType);

            enumComboBoxGroupBy.EnumType = typeof(TimeFrequency);
            enumComboBoxGroupBy.EnumFilter = FilterTimeFrequency();
            enumComboBoxGroupBy.CurrentEnumValue = CurrentInstance.AggregateFrequencyType;
            enumComboBoxGroupBy.SelectionChanged+=EnumComboBoxGroupBy_SelectedValueChanged;

            enumComboBoxAggregateType.EnumType = typeof(TimeSeriesAggregateType);
            enumComboBoxAggregateType.CurrentEnumValue = CurrentInstance.AggregateType;
            enumComboBoxAggregateType.SelectionChanged+=EnumComboBoxAggregateType_SelectedValueChanged;

            // Aggregation only applies when data is grouped, so with TimeFrequency.None the
            // aggregate type cannot be edited.
            if ((TimeFrequency)enumComboBoxGroupBy.CurrentEnumValue == TimeFrequency.None)
            {
                enumComboBoxAggregateType.IsEnabled = false;
            }
            else
            {
                enumComboBoxAggregateType.IsEnabled = true;
            }

            CreatePlotPropertiesControl();

            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Returns every TimeFrequency value except Monthly and Quarterly; an item that is not a
        /// TimeFrequency fails the pattern test and is kept.
        /// </summary>
        private List<object> FilterTimeFrequency()
        {
            var result = new List<object>();

            foreach (var item in EnumProcessor.GetAllValues(typeof(TimeFrequency)))
            {
                if (!(item is TimeFrequency value && (value == TimeFrequency.Monthly || value == TimeFrequency.Quarterly)))
                {
                    result.Add(item);
                }
            }

            return result;
        }


        protected override void CreatePlotPropertiesControl()
        {
            // Finds a panel already added under the current panel's name so a rebuild removes it
            // first; without the removal each plot-type change would add another panel to
            // rootPanel.
            var control = UIHelper.FindChild<PlotPropertiesControlWPF>(rootPanel, plotPropertiesControl?.Name);

            if (control != null)
            {
                rootPanel.Children.Remove(plotPropertiesControl);
            }

            // The panel type is picked from the item's current plot type, so PlotProperties must
            // already hold the new type when this runs.
            plotPropertiesControl = GetPlotControl(CurrentInstance.PlotProperties.plotType);

            plotPropertiesControl.AllowSkinning = true;
            plotPropertiesControl.ApplyControlFormatting = false;

            plotPropertiesControl.DesignerContext = null;
            plotPropertiesControl.Margin = new Thickness(4);
            plotPropertiesControl.Name = "plotPropertiesControl";

            // Create and set the binding for the Width property
            var binding = new Binding("ActualWidth")
            {
                ElementName = "rootPanel"
            };
            // Binding to rootPanel's ActualWidth keeps the panel as wide as its container when the
            // container is resized, while the height stays fixed at 270.
            BindingOperations.SetBinding(plotPropertiesControl, FrameworkElement.WidthProperty, binding);

            plotPropertiesControl.Height = 270;
            plotPropertiesControl.HorizontalAlignment = HorizontalAlignment.Left;
            plotPropertiesControl.HorizontalContentAlignment = HorizontalAlignment.Left;
            plotPropertiesControl.VerticalAlignment = VerticalAlignment.Top;
            plotPropertiesControl.VerticalContentAlignment = VerticalAlignment.Top;
            plotPropertiesControl.TabIndex = 14;
            plotPropertiesControl.Title = null;

            rootPanel.Children.Add(plotPropertiesControl);
            plotPropertiesControl.Action = Action;
        }

        /// <summary>
        /// Overrides the factory choice so this editor uses WizardPagePlotPropertiesControlFactory.
        /// </summary>
        protected override PlotPropertiesControlFactoryBase GetPlotControlFactory()
        {
            return new WizardPagePlotPropertiesControlFactory();
        }

        private void EnumComboBoxPlotType_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            var plotType = (PlotType)EnumProcessor.GetValueForDescription(typeof(PlotType), enumComboBoxPlotType.SelectedItem.ToString());

            // Skips selections made by RefreshView and reselection of the current type, so
            // existing plot settings are not thrown away.
            if (_ModifiedByRefresh || plotType == CurrentInstance.PlotProperties.plotType)
            {
                return;
            }

            // The type is written first because the switch below reads it back to decide which
            // properties object to create.
            CurrentInstance.PlotProperties.plotType = plotType;

            // A fresh object replaces the old one, so settings made for the previous type are
            // dropped. For example, switching from Seasonal to Decomposition yields a new
            // DecompositionPlotProperties. Types outside the four filtered in RefreshView throw
            // NotImplementedException.
            CurrentInstance.PlotProperties = CurrentInstance.PlotProperties.plotType switch
            {
                PlotType.Seasonal => new SeasonalPlotProperties(),
                PlotType.Decomposition => new DecompositionPlotProperties(),
                PlotType.Autocorrelation => new AutocorrelationPlotProperties(),
                PlotType.TimeSeriesLine => new TimeSeriesLineProperties(),
                _ => throw new NotImplementedException()
            };

            // Rebuilds the panel so it matches the new properties object.
            CreatePlotPropertiesControl();
        }

        private void EnumComboBoxAggregateType_SelectedValueChanged(object sender, SelectionChangedEventArgs e)
        {
            CurrentInstance.AggregateType = (TimeSeriesAggregateType)enumComboBoxAggregateType.CurrentEnumValue;
        }

        private void EnumComboBoxGroupBy_SelectedValueChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stores the grouping and applies the same enable rule for the aggregate type as
            // RefreshView.
            CurrentInstance.AggregateFrequencyType = (TimeFrequency)enumComboBoxGroupBy.CurrentEnumValue;

            if ((TimeFrequency)enumComboBoxGroupBy.CurrentEnumValue == TimeFrequency.None)
            {
                enumComboBoxAggregateType.IsEnabled = false;
            }
            else
            {
                enumComboBoxAggregateType.IsEnabled = true;
            }
        }
    }
}
