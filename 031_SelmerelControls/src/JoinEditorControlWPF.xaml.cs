/*
 * Edits the key pairs of a join item in a grid with two combo columns, whose choices are the names
 * of the item's outbound metadata elements. Each refresh rebuilds the columns and fills an
 * observable collection of view models copied from JoinKeys. Any edit to a row, and any row added
 * or removed, rewrites the whole JoinKeys list from the grid's current rows. The embedded
 * JoinMergeEditorBase receives the same item and handles the options that joins and merges share.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.DataTransfer.Atl;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Localization;
namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for JoinEditorControlWPF.xaml
    /// </summary>
    public partial class JoinEditorControlWPF : BaseDataFlowItemEditorControlWPF
    {
        public JoinEditorControlWPF()
        {
            InitializeComponent();
        }

        protected DataflowItemDataJoinBase CurrentInstance => (DataflowItemDataJoinBase)Action;

        /// <summary>
        /// Column headers, kept as protected fields so a subclass can change them before BuildGrid
        /// uses them.
        /// </summary>
        protected string _LeftField = Localizable.Strings.LeftField;
        protected string _RightField = Localizable.Strings.RightField;

        protected override void RefreshView()
        {
            base.RefreshView();

            _ModifiedByRefresh = true;
            // Hands the same item to the shared options panel so it refreshes alongside the grid.
            JoinMergeEditorBase.Action = CurrentInstance;

            // Columns are rebuilt on every refresh, so old ones are removed first.
            DataGridView.Columns.Clear();
            BuildGrid();
            FillGrid();

            _ModifiedByRefresh = false;
        }

        protected virtual void BuildGrid()
        {
            // Both columns offer the same field names; GetFields is called once per column, so
            // each gets its own list.
            DataGridView.AddComboBoxColumn(_LeftField, GetFields(), nameof(JoinKeyViewModel.LeftKey));
            DataGridView.AddComboBoxColumn(_RightField, GetFields(), nameof(JoinKeyViewModel.RightKey));
        }

        protected virtual void FillGrid()
        {
            // The view models are copies of the keys, so edits reach the item only through
            // UpdateKeysInCurrentInstance.
            var collection = new ObservableCollection<JoinKeyViewModel>(CurrentInstance.JoinKeys.Select(key =>
            {
                var viewModel = new JoinKeyViewModel
                {
                    LeftKey = key.LeftKey,
                    RightKey = key.RightKey
                };

                viewModel.PropertyChanged += JoinKeyViewModel_PropertyChanged;


                return viewModel;
            }));

            DataGridView.ItemsSource = collection;

            // Subscribing after the rows are created and bound means the initial fill does not
            // trigger a rewrite of the keys.
            collection.CollectionChanged += Items_CollectionChanged;
        }

        protected void JoinKeyViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {            
            UpdateKeysInCurrentInstance();
        }

        protected void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Removed rows are unsubscribed so they stop updating the item, and added rows are
            // subscribed below.
            IEnumerable<JoinKeyViewModel> oldItems = e?.OldItems?.OfType<JoinKeyViewModel>();

            if (oldItems != null)
            {
                foreach (JoinKeyViewModel item in oldItems)
                {
                    item.PropertyChanged -= JoinKeyViewModel_PropertyChanged;
                }
            }

            IEnumerable<JoinKeyViewModel> newItems = e?.NewItems?.OfType<JoinKeyViewModel>();
            if (newItems != null)
            {
                foreach (JoinKeyViewModel item in newItems)
                {
                    item.PropertyChanged += JoinKeyViewModel_PropertyChanged;
                }
            }

            UpdateKeysInCurrentInstance();
        }
        /// <summary>
        /// Rebuilds the keys from scratch in grid order. For example, grid rows (A, X) and (B, Y)
        /// produce JoinKeys [A→X, B→Y] whatever the list held before. OfType skips any grid item
        /// that is not a JoinKeyViewModel.
        /// </summary>
        protected void UpdateKeysInCurrentInstance()
        {
            CurrentInstance.JoinKeys.Clear();
            // keysList is the same list that was just cleared, so rows are appended to an empty
            // list.
            var keysList = CurrentInstance.JoinKeys;

            foreach (var entry in DataGridView.Items.OfType<JoinKeyViewModel>())
            {
                var key = new JoinMergeKey
                {
                    LeftKey = entry.LeftKey,
                    RightKey = entry.RightKey
                };

                keysList.Add(key);
            }
        }

        protected List<string> GetFields()
        {
            var fields = new List<string>();

            // With no outbound metadata, an empty list is returned and both combo columns have no
            // choices.
            if (CurrentInstance.OutboundMeta is null)
            {
                return fields;
            }

            fields.AddRange(CurrentInstance.OutboundMeta.Elements.Cast<IMetaElement>().Select(element => element.Name));

            return fields;
        }
    }
}
