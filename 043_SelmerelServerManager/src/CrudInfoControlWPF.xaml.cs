/*
 * Edits the options of one CRUD endpoint at a time. SelectedNodeChanged hides the panel for a null
 * or table node, and for a method node loads that node's DbEndpointCrudInfo into the controls.
 * Each change handler writes its control's value straight into that EndpointInfo object. The
 * exception is while RefreshView fills the controls, when ModifiedByRefresh makes every handler
 * return early. Options that do not apply to the endpoint's operation type are hidden or disabled
 * before the values are loaded.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.ServerManager.Controls;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public partial class CrudInfoControlWPF : BaseUserControlWPF
    {
        /// <summary>
        /// Endpoint being shown; assigned only in SetEndpointInfo, so the change handlers depend on
        /// a method node having been selected first.
        /// </summary>
        private DbEndpointCrudInfo EndpointInfo;
        private bool ModifiedByRefresh;
        private TreeViewNodeViewModel SelectedNode;

        public CrudInfoControlWPF()
        {
            InitializeComponent();
        }

        private void CheckBoxIsAsync_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (ModifiedByRefresh) return;

            EndpointInfo.IsAsync = checkBoxIsAsync.IsChecked.GetValueOrDefault();
            HandleChecks();
        }

        private void CheckboxSync_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (ModifiedByRefresh) return;

            EndpointInfo.IsSync = checkboxSync.IsChecked.GetValueOrDefault();
            HandleChecks();
        }

        private void ComboBoxKeys_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ModifiedByRefresh) return;
            

            // The combo items are column name strings, so SetKeyColumn receives a name, or null
            // when nothing is selected.
            var selectedKey = comboBoxKeys.SelectedItem;
            EndpointInfo.SetKeyColumn(selectedKey);

            // We need to do this asymmetrically. We let user edit the text but if we need to edit it here, we have to clear and re-write...
            var description = EndpointInfo.Description;
            descriptionBox.Document.Blocks.Clear();
            descriptionBox.Document.Blocks.Add(new Paragraph(new Run(description)));

            // Keeps the tree label in line with the endpoint's Resource after the key change.
            SelectedNode.HeaderText = EndpointInfo.Resource;

        }
        

        private void DescriptionBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (ModifiedByRefresh) return;

            // Copies the whole document text, from start to end, into Description on each edit.
            EndpointInfo.Description = new TextRange(descriptionBox.Document.ContentStart,
                descriptionBox.Document.ContentEnd).Text;
        }

        private void CheckBoxEnablePagination_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (ModifiedByRefresh) return;
            EndpointInfo.EnablePagination = checkBoxEnablePagination.IsChecked.GetValueOrDefault();
        }

        private void CheckBoxEnableSort_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (ModifiedByRefresh) return;
            EndpointInfo.EnableSort = checkBoxEnableSort.IsChecked.GetValueOrDefault();
        }

        private void CheckBoxEnableFilter_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (ModifiedByRefresh) return;
            EndpointInfo.EnableFilter = checkBoxEnableFilter.IsChecked.GetValueOrDefault();
        }

        private void HandleChecks()
        {
            // Keeps at least one call style on. For example, with async already off, unticking
            // sync leaves both false, so IsSync and the sync box are set back to true.
            if (checkBoxIsAsync.IsChecked == false && checkboxSync.IsChecked == false)
            {
                EndpointInfo.IsSync = true;
                checkboxSync.IsChecked = true;
            }
        }

        public void SelectedNodeChanged(TreeViewNodeViewModel treeNode)
        {
            if ((treeNode == null) || (treeNode.Tag is CrudTableNodeWPF))
            {
                //treeNode is table node. Hide the control.
                groupBoxMain.Visibility = Visibility.Collapsed;
                return;
            }

            if (treeNode.Tag is CrudMethodNodeWPF crudMethodNodeWPF)
                SetEndpointInfo(crudMethodNodeWPF);
        }
        /// <summary>
        /// The endpoint is set before HideTypeDepedentOptions and RefreshView read it, and
        /// SelectedNode is set before a key change can relabel it.
        /// </summary>
        private void SetEndpointInfo(CrudMethodNodeWPF methodNode)
        {
            EndpointInfo = methodNode.GetEndpointInfo();
            HideTypeDepedentOptions();
            groupBoxMain.Visibility = Visibility.Visible;
            SelectedNode = methodNode;
            RefreshView();
        }

        private void HideTypeDepedentOptions()
        {
            var supportFilterAndSort = EndpointInfo.SupportsFilterSortPagination();

            // Pagination, sort and filter are shown together or hidden together, depending on
            // SupportsFilterSortPagination.
            checkBoxEnablePagination.Visibility = checkBoxEnableSort.Visibility =
                checkBoxEnableFilter.Visibility = supportFilterAndSort ? Visibility.Visible : Visibility.Collapsed;

            // The key combo is disabled for Post and GetAll and enabled for every other operation
            // type.
            comboBoxKeys.IsEnabled = EndpointInfo.Crudtype switch
            {
                CrudOperationType.Post or CrudOperationType.GetAll => false,
                _ => true
            };
        }




        protected override void RefreshView()
        {
            ModifiedByRefresh = true;
            checkBoxIsAsync.IsChecked = EndpointInfo.IsAsync;
            checkboxSync.IsChecked = EndpointInfo.IsSync;
            checkBoxEnableFilter.IsChecked = EndpointInfo.EnableFilter;
            checkBoxEnableSort.IsChecked = EndpointInfo.EnableSort;
            checkBoxEnablePagination.IsChecked = EndpointInfo.EnablePagination;
            
            // SET DESCRIPTION
            descriptionBox.Document.Blocks.Clear();
            descriptionBox.Document.Blocks.Add(new Paragraph(new Run(EndpointInfo.Description)));

            //SET KEY COLUMNS
            comboBoxKeys.ItemsSource = null;
            var columnItems = EndpointInfo.Table.Columns.Select(x => x.Name).ToArray();
            comboBoxKeys.ItemsSource = columnItems;
            comboBoxKeys.SelectedItem = EndpointInfo.KeyColumn?.Name;

            ModifiedByRefresh = false;
        }
    }
}
