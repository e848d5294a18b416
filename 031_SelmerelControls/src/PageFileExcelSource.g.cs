using Selmerel.Core;

namespace Selmerel.Controls
{
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using QuaneniaSoftware.Windows;
    using QuaneniaSoftware.Windows.Controls;
    using QuaneniaSoftware.Windows.Controls.Docking;
    using QuaneniaSoftware.Windows.Controls.Docking.Serialization;
    using QuaneniaSoftware.Windows.Controls.Editors;
    using QuaneniaSoftware.Windows.Controls.Editors.Primitives;
    using QuaneniaSoftware.Windows.Controls.PropertyGrid;
    using QuaneniaSoftware.Windows.Shapes;
    using QuaneniaSoftware.Windows.Themes;
    using Selmerel.BaseControls;
    using Selmerel.Core;
    using Selmerel.Localization;
    using Selmerel.Transfer;
    using Selmerel.Transfer.Dataflow;
    using Selmerel.WindowsControls;
    
    
    /// <summary>
    /// PageFileExcelSource
    /// </summary>
    public class PageFileExcelSource : Selmerel.BaseControls.BaseDataFlowItemFileEditorControlWPF, System.Windows.Markup.IComponentConnector
    {
        
        #line 21 "..\..\..\..\..\Wizard Controls\Wizard Pages\Excel\PageFileExcelSource.xaml"
        internal System.Windows.Controls.StackPanel root;
        
        #line default
        #line hidden
        
        #line 24 "..\..\..\..\..\Wizard Controls\Wizard Pages\Excel\PageFileExcelSource.xaml"
        internal PageFileExcel pageFileExcel;
        
        #line default
        #line hidden
        
        #line 32 "..\..\..\..\..\Wizard Controls\Wizard Pages\Excel\PageFileExcelSource.xaml"
        internal DynamicLayoutControlWPF dynamicLayoutControl1;
        
        #line default
        #line hidden
        
        #line 36 "..\..\..\..\..\Wizard Controls\Wizard Pages\Excel\PageFileExcelSource.xaml"
        internal AdvancedFileOptionsWPF advancedFileOptions;
        
        #line default
        #line hidden
        
        
        public override Selmerel.Transfer.DesignerContext DesignerContext
        {
            get
            {
                return base.DesignerContext;
            }
            set
            {
                base.DesignerContext = value;
                
                this.pageFileExcel.DesignerContext = value;
            }
        }
        
        #line default
        #line hidden
        private bool _contentLoaded;
        
        public PageFileExcelSource()
        {
            this.InitializeComponent();
            this.pageFileExcel.excelOptions1.Visibility = System.Windows.Visibility.Visible;
            this.pageFileExcel.comboBoxWorksheet.Visibility = System.Windows.Visibility.Visible;
            this.pageFileExcel.checkBoxMakeAllFieldsAsStringInBuildLayout.Visibility = System.Windows.Visibility.Visible;
            
            this.pageFileExcel.checkBoxHeaderRow.Checked += new RoutedEventHandler(this.checkBoxHeaderRow_CheckedChanged);
            this.pageFileExcel.checkBoxHeaderRow.Unchecked += new RoutedEventHandler(this.checkBoxHeaderRow_CheckedChanged);
            this.pageFileExcel.comboBoxWorksheet.DropDownOpened += new EventHandler(this.comboBoxWorksheet_DropDown);
            this.pageFileExcel.comboBoxWorksheet.SelectionChanged += new SelectionChangedEventHandler(this.comboBoxWorksheet_SelectedIndexChanged);
            this.pageFileExcel.numericUpDownEOF.ValueChanged += new EventHandler(this.numericUpDownEOF_TextChanged);
            this.pageFileExcel.textBoxAddress.TextChanged += new System.Windows.Controls.TextChangedEventHandler(textBoxAddress_TextChanged);
            this.pageFileExcel.checkBoxMakeAllFieldsAsStringInBuildLayout.Checked += new RoutedEventHandler(this.CheckBoxMakeAllFieldsAsStringInBuildLayout_CheckedChanged);
            this.pageFileExcel.checkBoxMakeAllFieldsAsStringInBuildLayout.Unchecked += new RoutedEventHandler(this.CheckBoxMakeAllFieldsAsStringInBuildLayout_CheckedChanged);
            
            this.pageFileExcel.pageFileControl.FileUsage = FileUsage;
            advancedFileOptions.ShowHeaderOtions = true;
            advancedFileOptions.ShowRawTextFilter = false;
            advancedFileOptions.ShowSkipRecords = false;

            this.Unloaded += PageFileExcelSource_Unloaded;
            this.Loaded += PageFileExcelSource_Loaded;
        }

        private void PageFileExcelSource_Loaded(object sender, RoutedEventArgs e)
        {
            PageFileExcelSource_Unloaded(sender, e);
            this.pageFileExcel.checkBoxHeaderRow.Checked += checkBoxHeaderRow_CheckedChanged;
            this.pageFileExcel.checkBoxHeaderRow.Unchecked += checkBoxHeaderRow_CheckedChanged;
            this.pageFileExcel.comboBoxWorksheet.DropDownOpened += comboBoxWorksheet_DropDown;
            this.pageFileExcel.comboBoxWorksheet.SelectionChanged += comboBoxWorksheet_SelectedIndexChanged;
            this.pageFileExcel.numericUpDownEOF.ValueChanged += numericUpDownEOF_TextChanged;
            this.pageFileExcel.textBoxAddress.TextChanged += textBoxAddress_TextChanged;
            this.pageFileExcel.checkBoxMakeAllFieldsAsStringInBuildLayout.Checked += CheckBoxMakeAllFieldsAsStringInBuildLayout_CheckedChanged;
            this.pageFileExcel.checkBoxMakeAllFieldsAsStringInBuildLayout.Unchecked += CheckBoxMakeAllFieldsAsStringInBuildLayout_CheckedChanged;
        }
        
        public override FileUsage FileUsage 
            => FileUsage.Read;

        private void PageFileExcelSource_Unloaded(object sender, RoutedEventArgs e)
        {
            this.pageFileExcel.checkBoxHeaderRow.Checked -= checkBoxHeaderRow_CheckedChanged;
            this.pageFileExcel.checkBoxHeaderRow.Unchecked -= checkBoxHeaderRow_CheckedChanged;
            this.pageFileExcel.comboBoxWorksheet.DropDownOpened -= comboBoxWorksheet_DropDown;
            this.pageFileExcel.comboBoxWorksheet.SelectionChanged -= comboBoxWorksheet_SelectedIndexChanged;
            this.pageFileExcel.numericUpDownEOF.ValueChanged -= numericUpDownEOF_TextChanged;
            this.pageFileExcel.textBoxAddress.TextChanged -= textBoxAddress_TextChanged;
            this.pageFileExcel.checkBoxMakeAllFieldsAsStringInBuildLayout.Checked -= CheckBoxMakeAllFieldsAsStringInBuildLayout_CheckedChanged;
            this.pageFileExcel.checkBoxMakeAllFieldsAsStringInBuildLayout.Unchecked -= CheckBoxMakeAllFieldsAsStringInBuildLayout_CheckedChanged;
        }

        private DataflowItemDataSourceExcel ExcelData
        {
            get
            {
                return (DataflowItemDataSourceExcel)Action;
            }
        }
        
        public override Selmerel.Core.FilePath FilePath
        {
            get 
            {
                return ((ExcelLayout)this.ExcelData.Layout).ReaderOptions.FilePathResolved;
            }
            set 
            {
                ((ExcelLayout)this.ExcelData.Layout).ReaderOptions.FilePathResolved = value;
                
            }
        }
        
        public bool FirstRowContainsHeaders
        {
            get
            {
                return ((ExcelLayout)this.ExcelData.Layout).ReaderOptions.FirstRowContainsHeaders;
            }
            set
            {
                ((ExcelLayout)this.ExcelData.Layout).ReaderOptions.FirstRowContainsHeaders = value;
            }
        }
        
        protected void PostProcessFilePathSet()
        {
            this.FillSheetCombo();
        }
        
        private void checkBoxHeaderRow_CheckedChanged(object sender, EventArgs e)
        {
            if (this.pageFileExcel._ChangingProgrammatically)
                return;

            if (this.FirstRowContainsHeaders != this.pageFileExcel.checkBoxHeaderRow.IsChecked)
                this.FirstRowContainsHeaders = (bool)this.pageFileExcel.checkBoxHeaderRow.IsChecked;

            this.advancedFileOptions.RefreshHeaderOptions();
        }
        
        private void comboBoxWorksheet_SelectedIndexChanged(object sender, EventArgs e)
        {	
            if (this.pageFileExcel._ChangingProgrammatically)
                return;

            if (String.Compare(((ExcelLayout)this.ExcelData.Layout).ReaderOptions.Sheet, (string)this.pageFileExcel.comboBoxWorksheet.SelectedItem, true) != 0)
                ((ExcelLayout)this.ExcelData.Layout).ReaderOptions.Sheet = (string)this.pageFileExcel.comboBoxWorksheet.SelectedItem;
        }
        
        private void comboBoxWorksheet_DropDown(object sender, EventArgs e)
        {
            this.FillSheetCombo();
        }
        
        private void FillSheetCombo()
        {
            if (this.pageFileExcel.pageFileControl.FilePath == null || String.IsNullOrEmpty(this.pageFileExcel.pageFileControl.FilePath.UncPath))
                return;
            try
            {
                var filePath = DesignerContext.ResolveParameters(pageFileExcel.pageFileControl.FilePath.UncPath);
                
                this.pageFileExcel.ComboBoxWorkSheets = 
                    new System.Collections.ObjectModel.ObservableCollection<String>(ExcelLayout.EnumerateSheets(
                        filePath, DesignerContext?.DocumentContext));
            }
            catch (Selmerel.Transfer.TransferException e)
            {
                InfoBoxWPF.Show(e.Message);
            }
        }
        
        protected override void RefreshView()
        {
            this.pageFileExcel._ChangingProgrammatically = true;
            
            base.RefreshView();

            this.pageFileExcel.Action = Action;
            this.pageFileExcel.pageFileControl.Action = Action;

            this.pageFileExcel.pageFileControl.SetControlFilePath(FilePath);
            
            this.pageFileExcel.textBoxAddress.Text = ((ExcelLayout)this.ExcelData.Layout).ReaderOptions.StartAddress;
            this.pageFileExcel.WorksheetControl = ((ExcelLayout)this.ExcelData.Layout).ReaderOptions.Sheet;
            this.pageFileExcel.checkBoxHeaderRow.IsChecked = ((ExcelLayout)this.ExcelData.Layout).ReaderOptions.FirstRowContainsHeaders;
            
            this.advancedFileOptions.FileLayout = this.ExcelData.Layout as Selmerel.Transfer.FileLayout;


            this.pageFileExcel.numericUpDownEOF.Value = ((ExcelLayout)this.ExcelData.Layout).ReaderOptions.ConsecutiveBlankRowsToMarkEOF;

            this.dynamicLayoutControl1.Item = this.ExcelData;

            this.pageFileExcel.checkBoxMakeAllFieldsAsStringInBuildLayout.IsChecked = ExcelData.MakeAllFieldsAsStringInBuildLayout;
            this.pageFileExcel._ChangingProgrammatically = false;
        }
        
        public bool NeedToRebuildLayout()
        {
            return (!this.ExcelData.Layout.IsHierarchicalFile) &&
                   this.pageFileExcel.pageFileControl.NeedToRebuildLayout();
        }
        
        private void textBoxAddress_TextChanged(object sender, EventArgs e)
        {
            if (this.pageFileExcel._ChangingProgrammatically)
                return;
            
            ((ExcelLayout)this.ExcelData.Layout).ReaderOptions.StartAddress = this.pageFileExcel.textBoxAddress.Text;
        }
        
        private void numericUpDownEOF_ValueChanged(object sender, EventArgs e)
        {
            if (this.pageFileExcel._ChangingProgrammatically)
                return;
            
            ((ExcelLayout)this.ExcelData.Layout).ReaderOptions.ConsecutiveBlankRowsToMarkEOF = (int)this.pageFileExcel.numericUpDownEOF.Value.Value;
        }
        
        private void numericUpDownEOF_TextChanged(object sender, EventArgs e)
        {
            if (this.pageFileExcel._ChangingProgrammatically)
                return;
            
            ((ExcelLayout)this.ExcelData.Layout).ReaderOptions.ConsecutiveBlankRowsToMarkEOF = (int)this.pageFileExcel.numericUpDownEOF.Value.Value;
        }

        private void CheckBoxMakeAllFieldsAsStringInBuildLayout_CheckedChanged(object sender, EventArgs e)
        {
            if (pageFileExcel._ChangingProgrammatically)
                return;

            this.ExcelData.MakeAllFieldsAsStringInBuildLayout = pageFileExcel.checkBoxMakeAllFieldsAsStringInBuildLayout.IsChecked.Value;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            
            pageFileExcel.checkBoxHeaderRow.Content = Localizable.Controls.WizardPageFileExcelSource_checkBoxHeaderRow_Text;
            this.pageFileExcel.labelStartAddress.Content = Localizable.Controls.WizardPageFileExcelSource_labelStartAddress_Text;
            this.pageFileExcel.labelBlankRowsForEOF.Content = Localizable.Controls.WizardPageFileExcelSource_labelBlankRowsForEOF_Text;
            this.pageFileExcel.labelSheet.Content = Localizable.Strings.LabelWorksheet;
            pageFileExcel.checkBoxMakeAllFieldsAsStringInBuildLayout.Content = Localizable.Controls.MakeAllFieldsAsStringInBuildLayout;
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
            System.Uri resourceLocater = new System.Uri("/Selmerel.Controls;component/datatransfer.wizards/transfer%20wizard%20pages/wizard%20pages/excel/pagefileexcelsourc" +
                    "e.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\Wizard Controls\Wizard Pages\Excel\PageFileExcelSource.xaml"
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
            this.root = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 2:
            this.pageFileExcel = ((Selmerel.Controls.PageFileExcel)(target));
            return;
            case 3:
            this.dynamicLayoutControl1 = ((Selmerel.Controls.DynamicLayoutControlWPF)(target));
            return;
            case 4:
            this.advancedFileOptions = ((Selmerel.Controls.AdvancedFileOptionsWPF)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
