/*
 * Lets the user pick a schema collection of an ADO source and edit the restriction values for it.
 * RefreshView asks the source for its collection names, refills the combo, reselects the stored
 * collection and shows its parameters in a two-column grid. When the user picks another
 * collection, the parameter list is rebuilt from that collection's restriction names, keeping
 * values for names seen before, and the grid is rebound. _Refreshing stops selection changes made
 * during a refill from counting as user choices. CPException failures appear in an error box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System.Collections.ObjectModel;

namespace Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.Source_and_Destination
{
    /// <summary>
    /// Interaction logic for AdoSourceEditControlWPF.xaml
    /// </summary>
    public partial class AdoSourceEditControlWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// True only while RefreshView runs, so the combo handler ignores the selection changes
        /// that the refill itself causes.
        /// </summary>
        bool _Refreshing;
        /// <summary>
        /// A separate ObservableCollection built from Ado.Parameters, so adding or removing grid
        /// rows does not change Ado.Parameters itself.
        /// </summary>
        private ObservableCollection<AdoCollectionParameter> _parameters;

        public AdoSourceEditControlWPF()
        {
            InitializeComponent();
            BuildGrid();
            comboBoxAdoCollection.SelectionChanged += comboBoxAdoCollection_SelectedIndexChanged;
        }

        private void BuildGrid()
        {
            // Binds the columns to each parameter's Name and Value. PropertyChanged pushes each
            // edit to the parameter as it is typed.
            dataGridView1.AddTextColumn(Localizable.Controls.AdoSourceEditControl_RestrictionName_HeaderText, "Name", true, DataType.String, UpdateSourceTrigger.PropertyChanged);
            dataGridView1.AddTextColumn(Localizable.Controls.AdoSourceEditControl_RestrictionValue_HeaderText, "Value", false, DataType.String, UpdateSourceTrigger.PropertyChanged);
        }

        public DataflowItemDataSourceAdo Ado => Action as DataflowItemDataSourceAdo;

        void comboBoxAdoCollection_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            try
            {
                // A null selection clears the collection name and all parameters. FillGrid is not
                // called in that case, so the grid keeps its previous rows.
                string s = comboBoxAdoCollection.SelectedItem as string;
                Ado.CollectionName = s;
                if (s == null)
                    Ado.Parameters.Clear();
                else
                {
                    BuildParameterCollection();
                    FillGrid();
                }
            }
            catch (CPException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Saves the old parameters before clearing, so a value survives a switch to a collection
        /// with a same-named restriction. Example: old Owner=dbo and Table=X, new restrictions
        /// [Owner, Column] give Owner=dbo and an unset Column, in the restriction order.
        /// </summary>
        private void BuildParameterCollection()
        {
            string[] restrictions = Ado.GetRestrictionNames(Ado.CollectionName);

            AdoCollectionParemeterList oldParameters = new AdoCollectionParemeterList();
            oldParameters.AddRange(Ado.Parameters);

            Ado.Parameters.Clear();

            foreach (string name in restrictions)
            {
                var param = new AdoCollectionParameter { Name = name };
                if (oldParameters.Contains(name))
                {
                    param.Value = oldParameters[name].Value;
                }
                Ado.Parameters.Add(param);
            }
        }

        protected override void RefreshView()
        {
            try
            {
                _Refreshing = true;

                string[] collections = Ado.GetCollections();

                FillCollectionsCombo(collections);

                FillGrid();
            }
            catch (CPException ex)
            {
                // In the designer's safe mode the error is swallowed instead of shown. The finally
                // block still resets _Refreshing.
                if (DesignerContext is {IsSafeMode: true})
                    return;
                InfoBoxWPF.ShowError(ex);
            }
            finally
            {
                _Refreshing = false;
            }
        }

        void FillGrid()
        {
            // With no collection chosen, the grid keeps whatever source it already had.
            if (string.IsNullOrEmpty(Ado.CollectionName))
            {
                return;
            }

            _parameters = new ObservableCollection<AdoCollectionParameter>(Ado.Parameters);

            dataGridView1.ItemsSource = _parameters;
        }

        private void FillCollectionsCombo(string[] collections)
        {
            List<string> collectionList = new List<string>(collections);
            comboBoxAdoCollection.Items.Clear();
            collections.ForEach(c => comboBoxAdoCollection.Items.Add(c));
            // Reselects only when the stored name is among the listed collections. Otherwise the
            // combo stays unselected while Ado.CollectionName keeps its value. With duplicate
            // names, IndexOf picks the first.
            if (!string.IsNullOrEmpty(Ado.CollectionName) && collectionList.Contains(Ado.CollectionName))
                comboBoxAdoCollection.SelectedIndex = collectionList.IndexOf(Ado.CollectionName);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            label1.Content = Localizable.Controls.AdoSourceEditControl_label1_Text;
        }
    }
}
