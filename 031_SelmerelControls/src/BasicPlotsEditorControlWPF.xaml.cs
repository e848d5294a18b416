/*
 * Edits the plot type of a basic-plot dataflow item and hosts a child plot-properties control that
 * matches that type. RefreshView limits the type combo box by the item's runtime type, selects the
 * item's current type and then builds or reuses the child control. It does this with
 * _ModifiedByRefresh set, so the selection handler ignores changes made by the refresh itself.
 * When the user picks a different type, the handler replaces the item's PlotProperties with a new
 * properties object for that type, rebuilds the child control and calls SetSortInput on it.
 */
using Selmerel.Core;
using Selmerel.BaseControls.UIHelper;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for BasicPlotsEditorControlWPF.xaml
    /// </summary>
    public partial class BasicPlotsEditorControlWPF
    {
        public BasicPlotsEditorControlWPF()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Casts Action on every access, so it throws InvalidCastException when Action is not a
        /// DataflowItemDataBasicPlots. Any type listed in FilterPlots must therefore derive from
        /// it.
        /// </summary>
        private DataflowItemDataBasicPlots CurrentInstance => (DataflowItemDataBasicPlots)Action;

        protected override void RefreshView()
        {
            base.RefreshView();

            _ModifiedByRefresh = true;

            EnumComboBoxPlotType.EnumType = typeof(PlotType);
            FilterPlots();

            // The entry is selected by the enum's description text, not by the enum value itself.
            EnumComboBoxPlotType.SelectedItem = EnumProcessor.GetDescription(typeof(PlotType), CurrentInstance.PlotProperties.plotType);

            CreatePlotPropertiesControl();

            _ModifiedByRefresh = false;
        }

        private void FilterPlots()
        {
            var plots = new Dictionary<Type, List<object>>()
            {
               { typeof(DataflowItemDataBasicPlots), new (){PlotType.Scatter} },
               {typeof(DataflowItemDataLineCharts), new (){PlotType.Line }}

            };

            // When the item's runtime type has no entry, EnumFilter is left as it already was.
            if (plots.TryGetValue(CurrentInstance.GetType(), out var val))
            {
                EnumComboBoxPlotType.EnumFilter = val;
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
        }

        protected override void CreatePlotPropertiesControl()
        {
            // A new child is built only when none exists yet or when its PlotType no longer
            // matches the item's. Otherwise the existing control is kept.
            if (plotPropertiesControl == null || plotPropertiesControl.PlotType != CurrentInstance.PlotProperties.plotType)
            {
                // On the first call plotPropertiesControl is null, so a null name is searched for.
                // The old control is removed only if it is actually found under rootPanel.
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

        private void enumComboBoxPlotType_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            var plotType = (PlotType)EnumComboBoxPlotType.CurrentEnumValue;

            // Picking the type already in use returns early, so its existing properties object and
            // settings are kept.
            if (plotType == CurrentInstance.PlotProperties.plotType)
                return;

            CurrentInstance.PlotProperties.plotType = plotType;
            // The switch reads the type set just above, so choosing Line installs a new
            // LineProperties. Any settings held in the old object are dropped, and any type other
            // than Scatter or Line throws.
            CurrentInstance.PlotProperties = CurrentInstance.PlotProperties.plotType switch
            {
                PlotType.Scatter => new ScatterProperties(),
                PlotType.Line => new LineProperties(),
                _ => throw new NotImplementedException()
            };
            // Needs the new PlotProperties to be in place first, because it compares the child's
            // PlotType against it.
            CreatePlotPropertiesControl();
            plotPropertiesControl.SetSortInput();
        }
    }
}
