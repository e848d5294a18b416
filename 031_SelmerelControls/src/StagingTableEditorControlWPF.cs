/*
 * Edits the table prefix of a staging-table dataflow item. The text handler is attached on Loaded
 * and detached on Unloaded. Loaded removes it before adding it, so repeated loads leave a single
 * subscription. Each text change is written to TablePrefix, except while RefreshView sets
 * _ModifiedByRefresh to copy the stored prefix into the text box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for StagingTableEditorControlWPF.xaml
    /// </summary>
    public partial class StagingTableEditorControlWPF : BaseDataFlowItemEditorControlWPF
    {
        public StagingTableEditorControlWPF()
        {
            InitializeComponent();
            this.Unloaded += UnsubscribeToEventHanlders;
            this.Loaded += SubscribeToEventHandlers;
        }

        private void SubscribeToEventHandlers(object sender, RoutedEventArgs e)
        {
            this.textBoxTablePrefix.TextChanged -= TextBoxTablePrefix_TextChanged;
            this.textBoxTablePrefix.TextChanged += TextBoxTablePrefix_TextChanged;
        }

        private void UnsubscribeToEventHanlders(object sender, RoutedEventArgs e)
        {
            this.textBoxTablePrefix.TextChanged -= TextBoxTablePrefix_TextChanged;
        }

        private DataflowItemDataStagingTable CurrentInstance
        {
            // This is a direct cast, so it throws if Action is any other type.
            get { return (DataflowItemDataStagingTable)Action; }
        }

        private void TextBoxTablePrefix_TextChanged(object sender, System.EventArgs e)
        {
            if (this._ModifiedByRefresh)
                return;

            this.CurrentInstance.TablePrefix = this.textBoxTablePrefix.Text;
        }

        protected override void RefreshView()
        {
            base.RefreshView();

            // Setting the text here raises TextChanged, and the flag keeps that from writing the
            // same value back.
            this._ModifiedByRefresh = true;

            this.textBoxTablePrefix.Text = CurrentInstance.TablePrefix;

            this._ModifiedByRefresh = false;
        }
    }
}
