/*
 * Edits the plot type of distribution-style dataflow items such as histograms, bars and pies, and
 * hosts a child properties control for the chosen type. Depending on what the current properties
 * support, it also edits either an aggregate type or a discrete/continuous data type. RefreshView
 * limits the type list by the item's runtime type, selects the current type, builds the child
 * control and loads the aggregate combo box and radio buttons. It then shows only the group boxes
 * the properties support, all while _ModifiedByRefresh is set. Changing the plot type replaces the
 * properties object, rebuilds the child control and copies the aggregate or data-type choice still
 * shown in the UI onto the new object.
 */
using Selmerel.Core;
using Selmerel.BaseControls.UIHelper;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for DistributionPlotsEditorControlWPF.xaml
    /// </summary>
    public partial class DistributionPlotsEditorControlWPF
    {
        private bool shiftDown;
        public DistributionPlotsEditorControlWPF()
        {
            InitializeComponent();
            enumComboBoxPlotType.SelectionChanged += EnumComboBoxPlotType_SelectedIndexChanged;
            
            enumComboBoxAggregateType.SelectionChanged += EnumComboBoxBarType_SelectedIndexChanged;
           
            // Both Checked and Unchecked are wired, but each handler acts only when its own button
            // is checked. The Unchecked event of the other button therefore changes nothing.
            radioButtonDiscreteData.Checked += RadioButtonDiscreteData_CheckedChanged;
            radioButtonDiscreteData.Unchecked += RadioButtonDiscreteData_CheckedChanged;
            radioButtonContinuousData.Checked += RadioButtonContinuousData_CheckedChanged;
            radioButtonContinuousData.Unchecked += RadioButtonContinuousData_CheckedChanged;
        }

        protected DataflowItemDataDistributionPlots CurrentInstance => (DataflowItemDataDistributionPlots)Action;

        protected override void RefreshView()
        {
            base.RefreshView();

            _ModifiedByRefresh = true;
            
            enumComboBoxPlotType.EnumType = typeof(PlotType);
            FilterPlots();
            enumComboBoxPlotType.SelectedItem = EnumProcessor.GetDescription(typeof(PlotType), CurrentInstance.PlotProperties.plotType);

            CreatePlotPropertiesControl();

            enumComboBoxAggregateType.EnumType = typeof(AggregateType);
            // Sets a default that the next branch overwrites when aggregates are supported.
            // Otherwise the combo keeps AggregatedData, and a later switch to an aggregate-capable
            // type copies that value.
            enumComboBoxAggregateType.CurrentEnumValue = AggregateType.AggregatedData;

            // The aggregate branch is tested first, so properties supporting both options do not
            // get their radio buttons refreshed here.
            if (CurrentInstance.PlotProperties.SupportsAggregateType)
            {
                enumComboBoxAggregateType.SelectedItem = EnumProcessor.GetDescription(typeof(AggregateType), CurrentInstance.PlotProperties.AggregateType);

                SetDataFields();
                shiftDown = false;
            }
            else if (CurrentInstance.PlotProperties.SupportsMappedDataType)
            {
                radioButtonDiscreteData.IsChecked = CurrentInstance.PlotProperties.DataType == MappedDataType.Discrete;
                radioButtonContinuousData.IsChecked = CurrentInstance.PlotProperties.DataType == MappedDataType.Continuous;
                shiftDown = false;
            }

            // Each group box is shown only when the current properties support its option.
            groupBoxAggregateType.Visibility = CurrentInstance.PlotProperties.SupportsAggregateType
                ? Visibility.Visible
                : Visibility.Collapsed;

            groupBoxDataType.Visibility = CurrentInstance.PlotProperties.SupportsMappedDataType
                ? Visibility.Visible
                : Visibility.Collapsed;

            _ModifiedByRefresh = false;
        }

        protected void FilterPlots()
        {
            var plots = new Dictionary<Type, List<object>>()
            {
                {typeof(DataflowItemDataBarCharts),new (){PlotType.Bar,PlotType.StackBar}},
                {typeof(DataflowItemDataPieCharts),new (){PlotType.Pie,PlotType.NestedPie}}
            };

            // Bar-chart and pie-chart items are limited to their own types. Every other item type
            // falls through to histogram, frequency polygon and spike.
            if (plots.TryGetValue(CurrentInstance.GetType(), out var val))
            {
                enumComboBoxPlotType.EnumFilter = val;
                // Returning here keeps the default list below from overwriting the matched filter.
                return;
            }

            enumComboBoxPlotType.EnumFilter = new (){PlotType.Histogram, PlotType.FrequencyPolygon, PlotType.Spike};
        }

        private void ShiftUp()
        {
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
        }

        protected override void CreatePlotPropertiesControl()
        {
            // A new child is built only when none exists or its PlotType no longer matches. A
            // control found under rootPanel is removed before the replacement is added.
            if (plotPropertiesControl == null || plotPropertiesControl.PlotType != CurrentInstance.PlotProperties.plotType)
            {
                if (UIHelper.FindChild<PlotPropertiesControlWPF>(rootPanel, plotPropertiesControl?.Name) != null)
                {
                    rootPanel.Children.Remove(plotPropertiesControl);
                }
                plotPropertiesControl = GetPlotControl(CurrentInstance.PlotProperties.plotType);
                InitializeControl();
                rootPanel.Children.Add(plotPropertiesControl);
            }
            // Runs on both paths, so a reused child also receives the current Action.
            plotPropertiesControl.Action = Action;
        }

        protected override PlotPropertiesControlFactoryBase GetPlotControlFactory()
        {
            return new WizardPagePlotPropertiesControlFactory();
        }

        protected virtual void InitializeControl()
        {
            plotPropertiesControl.AllowSkinning = true;
            plotPropertiesControl.ApplyControlFormatting = false;
            plotPropertiesControl.DesignerContext = null;

            plotPropertiesControl.Margin = new Thickness(4);
            plotPropertiesControl.Name = "plotPropertiesControl";
            // Width follows rootPanel's ActualWidth through a binding, while the height is fixed
            // at 270.
            plotPropertiesControl.SetBinding(WidthProperty, new System.Windows.Data.Binding("ActualWidth") { ElementName = "rootPanel" });
            plotPropertiesControl.Height = 270;
            plotPropertiesControl.HorizontalAlignment = HorizontalAlignment.Left;
            plotPropertiesControl.HorizontalContentAlignment = HorizontalAlignment.Left;
            plotPropertiesControl.VerticalAlignment = VerticalAlignment.Top;
            plotPropertiesControl.VerticalContentAlignment = VerticalAlignment.Top;
        }

        private void EnumComboBoxPlotType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            var plotType = (PlotType)enumComboBoxPlotType.CurrentEnumValue;
            // Reselecting the current type returns early, so the existing properties object is
            // kept.
            if( plotType == CurrentInstance.PlotProperties.plotType)
                return;

            CurrentInstance.PlotProperties.plotType = plotType;
            // Covers more types than any filter offers, and an unmatched type throws. The previous
            // object's settings are not carried over.
            CurrentInstance.PlotProperties = CurrentInstance.PlotProperties.plotType switch
            {
                PlotType.Histogram => new HistogramProperties(),
                PlotType.FrequencyPolygon => new FrequencyPolygonProperties(),
                PlotType.Bar => new BarProperties(),
                PlotType.StackedBar => new StackedBarProperties(),
                PlotType.Pie => new PieProperties(),
                PlotType.NestedPie => new NestedPieProperties(),
                PlotType.Symmetry => new SymmetryProperties(),
                PlotType.Spike => new SpikeProperties(),
                PlotType.Radar => new RadarProperties(),
                PlotType.StackBar => new CustomStackBarProperties(),
                _ => throw new NotImplementedException()
            };
            // Must follow the replacement, because the rebuild compares the child's PlotType with
            // the new properties.
            CreatePlotPropertiesControl();
            plotPropertiesControl.SetSortInput();

            // The new properties object takes the aggregate type the combo currently shows, not a
            // value of its own. For example, if the combo still shows AggregatedData from the
            // refresh, the new object gets AggregatedData.
            if (CurrentInstance.PlotProperties.SupportsAggregateType)
            {
                CurrentInstance.PlotProperties.AggregateType = (AggregateType)enumComboBoxAggregateType.CurrentEnumValue;
                SetDataFields();
            }
            else if (CurrentInstance.PlotProperties.SupportsMappedDataType)
            {
                // The new object gets Discrete when the discrete button is checked and Continuous
                // in every other case.
                CurrentInstance.PlotProperties.DataType = radioButtonDiscreteData.IsChecked.Value ? MappedDataType.Discrete : MappedDataType.Continuous;
            }

            // Visibility is recomputed because the new properties may support different options
            // from the old ones.
            groupBoxAggregateType.Visibility = CurrentInstance.PlotProperties.SupportsAggregateType
                ? Visibility.Visible
                : Visibility.Collapsed;

            groupBoxDataType.Visibility = CurrentInstance.PlotProperties.SupportsMappedDataType
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        private void EnumComboBoxBarType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // Aggregate changes are ignored when the current properties do not support them.
            if (CurrentInstance.PlotProperties.SupportsAggregateType)
            {
                CurrentInstance.PlotProperties.AggregateType = (AggregateType)enumComboBoxAggregateType.CurrentEnumValue;
                SetDataFields();
            }
        }

        private void RadioButtonDiscreteData_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            if (radioButtonDiscreteData.IsChecked.Value)
                CurrentInstance.PlotProperties.DataType = MappedDataType.Discrete;
        }

        private void RadioButtonContinuousData_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            if (radioButtonContinuousData.IsChecked.Value)
                CurrentInstance.PlotProperties.DataType = MappedDataType.Continuous;
        }

        /// <summary>
        /// Does the same as the aggregate handler and also sets the group box visibility. Unlike
        /// the handlers, it does not check _ModifiedByRefresh.
        /// </summary>
        public void SetAggregateType()
        {
            if (CurrentInstance.PlotProperties.SupportsAggregateType)
            {
                CurrentInstance.PlotProperties.AggregateType = (AggregateType)enumComboBoxAggregateType.CurrentEnumValue;
                groupBoxAggregateType.Visibility = Visibility.Visible;
                SetDataFields();
            }
            else
                groupBoxAggregateType.Visibility = Visibility.Collapsed;
        }

        private void SetDataFields()
        {
            // The pattern is true only when the boxed value is an AggregateType equal to
            // AggregatedData. In that case ToggleDataField receives false, and for any other value
            // it receives true.
            var dataField = enumComboBoxAggregateType.CurrentEnumValue is AggregateType and AggregateType.AggregatedData;
            plotPropertiesControl.ToggleDataField(!dataField);
        }
    }
}
