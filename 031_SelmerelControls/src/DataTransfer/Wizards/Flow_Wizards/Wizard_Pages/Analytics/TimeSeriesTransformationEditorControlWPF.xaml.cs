/*
 * Edits the settings of a DataflowItemDataTimeSeriesTransformation through combo boxes, a numeric
 * box and a lag-variable grid, writing user changes straight into that model. RefreshView loads
 * every control from the model while _ModifiedByRefresh is set, and each change handler checks
 * that flag so loading does not write back. The grid is bound to LookupList, a collection built
 * from the model's lagLevelList; row additions and removals, and moves of the current cell,
 * rebuild lagLevelList from LookupList. Some choices steer others: the null method limits which
 * null treatments are offered, and a group-by of None disables the aggregate type.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using Selmerel.Transfer;

namespace Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Wizard_Pages.Analytics
{
    public partial class TimeSeriesTransformationEditorControlWPF
    {
        /// <summary>
        /// Grid-side list of lag entries, recreated by each FillGridFromLookupList; changes in it
        /// reach the model only when FillLookupListFromGrid copies it back into lagLevelList.
        /// </summary>
        public ObservableCollection<Lookup> LookupList;
        private readonly bool columnChanging;

        /// <summary>
        /// Column headers for the grid columns bound to Lookup.IncomingValue and Lookup.OurValue.
        /// </summary>
        private const string _SourceField = "Lag Variable";
        private const string _DestinationField = "Level";

        public TimeSeriesTransformationEditorControlWPF()
        {
            InitializeComponent();
            // The model list is resynced whenever the current cell changes, in addition to the
            // resync on LookupList collection changes.
            dataGridViewLagVariables.CurrentCellChanged += DataGridViewLagVariables_CellValueChanged;
        }

        private void DataGridViewLagVariables_CellValueChanged(object sender, System.EventArgs e)
        {
            FillLookupListFromGrid();
        }

        private DataflowItemDataTimeSeriesTransformation CurrentInstance => (DataflowItemDataTimeSeriesTransformation)Action;

        protected override void RefreshView()
        {
            base.RefreshView();

            // Suppresses the change handlers while controls are loaded from the model; it has to
            // be cleared at the end or later user edits would not be stored.
            _ModifiedByRefresh = true;

            enumComboBoxGroupBy.EnumType = typeof(TimeFrequency);
            // The group-by choices exclude Yearly and Quarterly (see FilterTimeFrequency).
            enumComboBoxGroupBy.EnumFilter = FilterTimeFrequency();
            enumComboBoxGroupBy.CurrentEnumValue = CurrentInstance.AggregateFrequencyType;
            enumComboBoxGroupBy.SelectionChanged += EnumComboBoxGroupBy_SelectedValueChanged;

            enumComboBoxAggregateType.EnumType = typeof(TimeSeriesAggregateType);
            enumComboBoxAggregateType.CurrentEnumValue = CurrentInstance.AggregateType;
            enumComboBoxAggregateType.SelectionChanged += EnumComboBoxAggregateType_SelectedValueChanged;

            enumComboBoxMethodType.EnumType = typeof(TimeSeriesNullMethodType);
            enumComboBoxMethodType.CurrentEnumValue = CurrentInstance.timeSeriesNullMethodType;
            enumComboBoxMethodType.SelectionChanged += EnumComboBoxMethodType_SelectedValueChanged;

            enumComboBoxNullTreatment.EnumType = typeof(TimeSeriesNullType);
            // The null treatment filter is derived from the method combo's value, so the method
            // combo must be loaded before this line.
            enumComboBoxNullTreatment.EnumFilter = TimeSeriesNullLink(enumComboBoxMethodType.CurrentEnumValue);
            enumComboBoxNullTreatment.CurrentEnumValue = CurrentInstance.timeSeriesNullType;
            enumComboBoxNullTreatment.SelectionChanged += EnumComboBoxNullTreatment_SelectedValueChanged;

            enumComboBoxOutlierTreatment.EnumType = typeof(OutlierTreatment);
            enumComboBoxOutlierTreatment.CurrentEnumValue =
                CurrentInstance.outlierTreatment;
            enumComboBoxOutlierTreatment.SelectionChanged += EnumComboBoxOutlierTreatment_SelectedValueChanged;

            enumComboBoxOutlierReplacement.EnumType = typeof(OutlierReplacement);
            enumComboBoxOutlierReplacement.CurrentEnumValue = CurrentInstance.outlierReplacement;
            enumComboBoxOutlierReplacement.SelectionChanged += EnumComboBoxOutlierReplacement_SelectedValueChanged;

            // The model holds a decimal and the control a double; NumericOutlier_ValueChanged
            // converts back to decimal.
            numericOutlier.Value = (double)CurrentInstance.customOutlier;
            numericOutlier.ValueChanged += NumericOutlier_ValueChanged;

            // Aggregate type only applies when grouping, so a group-by of None disables it; the
            // group-by handler applies the same rule on user changes.
            if ((TimeFrequency)enumComboBoxGroupBy.CurrentEnumValue == TimeFrequency.None)
            {
                enumComboBoxAggregateType.IsEnabled = false;
            }
            else
            {
                enumComboBoxAggregateType.IsEnabled = true;
            }

            // Order matters: columns are built first, GetFields then adds missing lag fields to
            // the model, and only then is LookupList copied from the model, so newly found lag
            // fields show up as rows.
            BuildCodeLookUpDataGridView();
            GetFields();
            FillGridFromLookupList();

            _ModifiedByRefresh = false;
        }

        private void NumericOutlier_ValueChanged(object sender, System.EventArgs e)
        {
            if (!_ModifiedByRefresh)
            {
                CurrentInstance.customOutlier = (decimal)numericOutlier.Value;
            }
        }

        private void BuildCodeLookUpDataGridView()
        {
            dataGridViewLagVariables.Columns.Clear();
            dataGridViewLagVariables.AddTextColumn(_SourceField, nameof(Lookup.IncomingValue), true);
            dataGridViewLagVariables.AddTextColumn(_DestinationField, nameof(Lookup.OurValue), false);
        }

        private void FillLookupListFromGrid()
        {
            // The model list is cleared and refilled from LookupList, so a row removed in the grid
            // is removed from the model as well.
            CurrentInstance.lagLevelList.Clear();
            LookupList.ForEach(e =>
            {
                CurrentInstance.lagLevelList.Add(e);
            });
        }

        private void EnumComboBoxOutlierTreatment_SelectedValueChanged(object sender, System.EventArgs e)
        {
            if (!_ModifiedByRefresh)
            {
                // Visibility of the outlier factor box and replacement combo follows the stored
                // treatment only from here, on a user change.
                CurrentInstance.outlierTreatment = (OutlierTreatment)enumComboBoxOutlierTreatment.CurrentEnumValue;

                // Custom shows the factor box; ReplacementValues shows the replacement
                // choice; any other value hides both.
                if (CurrentInstance.outlierTreatment == OutlierTreatment.Custom)
                {
                    numericOutlier.Visibility = Visibility.Visible;
                    enumComboBoxOutlierReplacement.Visibility = Visibility.Collapsed;
                }
                else if (CurrentInstance.outlierTreatment == OutlierTreatment.ReplacementValues)
                {
                    numericOutlier.Visibility = Visibility.Collapsed;
                    enumComboBoxOutlierReplacement.Visibility = Visibility.Visible;
                }
                else
                {
                    numericOutlier.Visibility = Visibility.Collapsed;
                    enumComboBoxOutlierReplacement.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void EnumComboBoxOutlierReplacement_SelectedValueChanged(object sender, System.EventArgs e)
        {
            if (!_ModifiedByRefresh)
            {
                CurrentInstance.outlierReplacement = (OutlierReplacement)enumComboBoxOutlierReplacement.CurrentEnumValue;
            }
        }

        private void EnumComboBoxNullTreatment_SelectedValueChanged(object sender, System.EventArgs e)
        {
            if (!_ModifiedByRefresh)
            {
                CurrentInstance.timeSeriesNullType = (TimeSeriesNullType)enumComboBoxNullTreatment.CurrentEnumValue;
            }
        }

        private void EnumComboBoxMethodType_SelectedValueChanged(object sender, System.EventArgs e)
        {
            if (!_ModifiedByRefresh)
            {
                CurrentInstance.timeSeriesNullMethodType = (TimeSeriesNullMethodType)enumComboBoxMethodType.CurrentEnumValue;
                // The offered null treatments are narrowed immediately; the stored
                // timeSeriesNullType itself is not changed here.
                enumComboBoxNullTreatment.EnumFilter =
                    TimeSeriesNullLink(enumComboBoxMethodType.CurrentEnumValue);
            }
        }

        private void FillGridFromLookupList()
        {
            // A fresh collection on each call; the grid is rebound to it and the
            // collection-changed handler is attached to this new instance.
            LookupList = new ObservableCollection<Lookup>(new List<Lookup>());

            foreach (Lookup lookup in CurrentInstance.lagLevelList)
            {
                LookupList.Add(lookup);
            }

            dataGridViewLagVariables.ItemsSource = LookupList;
            LookupList.CollectionChanged += LookupList_CollectionChanged;
        }

        private void LookupList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            FillLookupListFromGrid();
        }

        /// <summary>
        /// Appends a Lookup for each lag field that has no entry in the model yet.
        /// </summary>
        private void GetFields()
        {
            // A null field list leaves lagLevelList as it is.
            if (CurrentInstance.Layout.Fields != null)
            {
                foreach (RecordField field in CurrentInstance.Layout.Fields)
                {
                    // Only fields flagged IsLagVariable are added, and HasLagEntry stops a
                    // repeated refresh from adding the same name twice; for example, fields A
                    // (lag, already listed) and B (not lag) add nothing.
                    if (field.IsLagVariable && !HasLagEntry(field.Name))
                    {
                        // The new entry has a null level, to be filled in through the grid's
                        // second column.
                        CurrentInstance.lagLevelList.Add(new Lookup(field.Name, null));
                    }
                }
            }
        }

        private bool HasLagEntry(string name)
        {
            // Linear scan comparing each IncomingValue to the name with static object.Equals,
            // which for strings is an ordinal, case-sensitive comparison and is true when both are
            // null.
            foreach (Lookup lookup in CurrentInstance.lagLevelList)
            {
                if (Equals(lookup.IncomingValue, name))
                {
                    return true;
                }
            }

            return false;
        }

        private List<object> FilterTimeFrequency()
        {
            var filterList = new List<object>();
            // Starts from every TimeFrequency value and keeps all but Yearly and Quarterly; the
            // is-pattern also keeps any item that is not a TimeFrequency.
            foreach (var item in EnumProcessor.GetAllValues(typeof(TimeFrequency)))
            {
                if (!(item is TimeFrequency tf && (tf == TimeFrequency.Yearly || tf == TimeFrequency.Quarterly)))
                {
                    filterList.Add(item);
                }
            }

            return filterList;
        }

        private void EnumComboBoxAggregateType_SelectedValueChanged(object sender, System.EventArgs e)
        {
            if (!_ModifiedByRefresh)
            {
                CurrentInstance.AggregateType = (TimeSeriesAggregateType)enumComboBoxAggregateType.CurrentEnumValue;
            }
        }

        private void EnumComboBoxGroupBy_SelectedValueChanged(object sender, System.EventArgs e)
        {
            if (!_ModifiedByRefresh)
            {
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

        private List<object> TimeSeriesNullLink(System.Enum methodParam)
        {
            List<object> fList = new();
            // Maps the method to the null treatments it allows: TimeSeries gives Time, Index,
            // Values, Nearest and Cubic; NonTimeSeries, any other method value, or an argument
            // that is not a TimeSeriesNullMethodType (including null) gives LinearInterpolation,
            // Constant, Zero and Copy.
            if (methodParam is TimeSeriesNullMethodType tsnmt)
            {
                switch (tsnmt)
                {
                    case TimeSeriesNullMethodType.NonTimeSeries:
                        fList.Add(TimeSeriesNullType.LinearInterpolation);
                        fList.Add(TimeSeriesNullType.Constant);
                        fList.Add(TimeSeriesNullType.Zero);
                        fList.Add(TimeSeriesNullType.Copy);
                        break;
                    case TimeSeriesNullMethodType.TimeSeries:
                        fList.Add(TimeSeriesNullType.Time);
                        fList.Add(TimeSeriesNullType.Index);
                        fList.Add(TimeSeriesNullType.Values);
                        fList.Add(TimeSeriesNullType.Nearest);
                        fList.Add(TimeSeriesNullType.Cubic);
                        break;
                    default:
                        fList.Add(TimeSeriesNullType.LinearInterpolation);
                        fList.Add(TimeSeriesNullType.Constant);
                        fList.Add(TimeSeriesNullType.Zero);
                        fList.Add(TimeSeriesNullType.Copy);
                        break;
                }
            }
            else
            {
                fList.Add(TimeSeriesNullType.LinearInterpolation);
                fList.Add(TimeSeriesNullType.Constant);
                fList.Add(TimeSeriesNullType.Zero);
                fList.Add(TimeSeriesNullType.Copy);
            }

            return fList;
        }

    }
}
