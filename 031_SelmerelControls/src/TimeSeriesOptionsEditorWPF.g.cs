using Selmerel.Core;

namespace Selmerel.Controls
{
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Controls.Ribbon;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Media3D;
    using System.Windows.Threading;
    using System.Windows.Forms.Integration;
    using System.Collections.Generic;
    using Selmerel.BaseControls;
    using Selmerel.Transfer;
    using Selmerel.WindowsControls;
    using Selmerel.Transfer.Dataflow;
    using System.Linq;
    
    
    /// <summary>
    /// TimeSeriesOptionsEditorWPF
    /// </summary>
    public class TimeSeriesOptionsEditorWPF : Selmerel.BaseControls.BaseDataFlowItemEditorControlWPF, System.Windows.Markup.IComponentConnector
    {
        
        #line 16 "..\..\..\..\..\Wizard Controls\Wizard Pages\Excel\TimeSeriesOptionsEditorWPF.xaml"
        internal Selmerel.WindowsControls.EnumComboBoxWPF enumComboBoxTimeUnit;
        
        #line default
        #line hidden
        
        #line 17 "..\..\..\..\..\Wizard Controls\Wizard Pages\Excel\TimeSeriesOptionsEditorWPF.xaml"
        internal System.Windows.Controls.DatePicker dateTimePickerStartDate;
        
        #line default
        #line hidden
        
        #line 18 "..\..\..\..\..\Wizard Controls\Wizard Pages\Excel\TimeSeriesOptionsEditorWPF.xaml"
        internal System.Windows.Controls.DatePicker dateTimePickerEnddate;
        
        #line default
        #line hidden
        
        #line 19 "..\..\..\..\..\Wizard Controls\Wizard Pages\Excel\TimeSeriesOptionsEditorWPF.xaml"
        internal Selmerel.WindowsControls.SelmerelComboBoxWPF comboBoxdateField;
        
        #line default
        #line hidden
        
        #line 20 "..\..\..\..\..\Wizard Controls\Wizard Pages\Excel\TimeSeriesOptionsEditorWPF.xaml"
        internal System.Windows.Controls.CheckBox selmerelCheckBoxWriteGrandTotal;
        
        #line default
        #line hidden
        
        #line 21 "..\..\..\..\..\Wizard Controls\Wizard Pages\Excel\TimeSeriesOptionsEditorWPF.xaml"
        internal System.Windows.Controls.CheckBox selmerelCheckBoxAddColumnTotals;
        
        #line default
        #line hidden
        
        #line 22 "..\..\..\..\..\Wizard Controls\Wizard Pages\Excel\TimeSeriesOptionsEditorWPF.xaml"
        internal System.Windows.Controls.CheckBox selmerelCheckBoxAddRowTotals;
        
        #line default
        #line hidden
        private bool _contentLoaded;
        public TimeSeriesOptionsEditorWPF()
        {
            this.InitializeComponent();

            this.AttachEventHandlers();
        }
        
        private void AttachEventHandlers()
        {
            this.enumComboBoxTimeUnit.SelectionChanged += EnumComboBoxTimeUnit_SelectedIndexChanged;
            this.dateTimePickerStartDate.SelectedDateChanged += DateTimePickerStartDate_ValueChanged;
            this.dateTimePickerEnddate.SelectedDateChanged += DateTimePickerEnddate_ValueChanged;
            this.comboBoxdateField.SelectionChanged += ComboBoxdateField_SelectedIndexChanged;
            this.selmerelCheckBoxWriteGrandTotal.Click += SelmerelCheckBoxWriteGrandTotal_CheckedChanged;
            this.selmerelCheckBoxAddRowTotals.Click += SelmerelCheckBoxAddRowTotals_CheckedChanged;
            this.selmerelCheckBoxAddColumnTotals.Click += SelmerelCheckBoxAddCOlumnTotals_CheckedChanged;
        }
        
        private void SelmerelCheckBoxAddCOlumnTotals_CheckedChanged(object sender, EventArgs e)
        {
            if (this._ModifiedByRefresh)
                return;
            this._timeseriesReport.AddColumnTotals = this.selmerelCheckBoxAddColumnTotals.IsChecked.Value;
        }
        
        private void SelmerelCheckBoxAddRowTotals_CheckedChanged(object sender, EventArgs e)
        {
            if (this._ModifiedByRefresh)
                return;
            this._timeseriesReport.AddRowTotals = this.selmerelCheckBoxAddRowTotals.IsChecked.Value;
        }
        
        private void SelmerelCheckBoxWriteGrandTotal_CheckedChanged(object sender, EventArgs e)
        {
            if (this._ModifiedByRefresh)
                return;
            this._timeseriesReport.WriteGrandTotal = this.selmerelCheckBoxWriteGrandTotal.IsChecked.Value;
        }
        
        private void ComboBoxdateField_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this._ModifiedByRefresh)
                return;
            this._timeseriesReport.DateField = this.comboBoxdateField.SelectedItem.ToString();
        }
        
        private void DateTimePickerEnddate_ValueChanged(object sender, EventArgs e)
        {
            if (this._ModifiedByRefresh)
                return;
            if (this.dateTimePickerEnddate.SelectedDate.HasValue)
                this._timeseriesReport.EndDate = this.dateTimePickerEnddate.SelectedDate.Value;
        }
        
        private void DateTimePickerStartDate_ValueChanged(object sender, EventArgs e)
        {
            if (this._ModifiedByRefresh)
                return;
            if (this.dateTimePickerStartDate.SelectedDate.HasValue)
                this._timeseriesReport.StartDate = this.dateTimePickerStartDate.SelectedDate.Value;
        }
        
        private void EnumComboBoxTimeUnit_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this._ModifiedByRefresh)
                return;
            this._timeseriesReport.TimeUnit = (TimeUnit)this.enumComboBoxTimeUnit.CurrentEnumValue;
        }
        
        private DataflowItemDataDestinationExcelReport _itemData
        {
            get
            {
                return (DataflowItemDataDestinationExcelReport)Action;
            }
        }
        
        private TimeseriesReport _timeseriesReport 
        {
            get 
            {
                return (TimeseriesReport)this._itemData.Report;
            }
        }
        
        protected override void RefreshView()
        {
            List<string> GetDateFieldNames()
            {
                var list = new List<string>();
                foreach (BaseField field in _itemData.Layout.Fields)
                {
                    if (field.DataType == DataType.Date)
                        list.Add(field.Name);
                }
    
                return list;
            }
            this._ModifiedByRefresh = true;
            this.enumComboBoxTimeUnit.EnumType = typeof(TimeUnit);
            this.enumComboBoxTimeUnit.CurrentEnumValue = this._timeseriesReport.TimeUnit;

            this.dateTimePickerStartDate.SelectedDate = this._timeseriesReport.StartDate; 
            this.dateTimePickerEnddate.SelectedDate = this._timeseriesReport.EndDate; 

            this.selmerelCheckBoxAddColumnTotals.IsChecked = this._timeseriesReport.AddColumnTotals;
            this.selmerelCheckBoxAddRowTotals.IsChecked = this._timeseriesReport.AddRowTotals;
            this.selmerelCheckBoxWriteGrandTotal.IsChecked = this._timeseriesReport.WriteGrandTotal;
            
            var fieldItems = GetDateFieldNames();
            foreach (var item in fieldItems.ToArray())
            {
                this.comboBoxdateField.Items.Add(item); 
            }
    
            comboBoxdateField.SelectedItem = _timeseriesReport.DateField; 
            this._ModifiedByRefresh = false;

            this._ModifiedByRefresh = false;

        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "10.0.9.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Selmerel.Controls;component/datatransfer.wizards/transfer%20wizard%20pages/wizard%20pages/excel/timeseriesoptionsedi" +
                    "torwpf.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\Wizard Controls\Wizard Pages\Excel\TimeSeriesOptionsEditorWPF.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "10.0.9.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Generated code.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification="Generated code.")]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
            case 1:
            this.enumComboBoxTimeUnit = ((Selmerel.WindowsControls.EnumComboBoxWPF)(target));
            return;
            case 2:
            this.dateTimePickerStartDate = ((System.Windows.Controls.DatePicker)(target));
            return;
            case 3:
            this.dateTimePickerEnddate = ((System.Windows.Controls.DatePicker)(target));
            return;
            case 4:
            this.comboBoxdateField = ((Selmerel.WindowsControls.SelmerelComboBoxWPF)(target));
            return;
            case 5:
            this.selmerelCheckBoxWriteGrandTotal = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 6:
            this.selmerelCheckBoxAddColumnTotals = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 7:
            this.selmerelCheckBoxAddRowTotals = ((System.Windows.Controls.CheckBox)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
