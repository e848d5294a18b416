/*
 * A WPF editor base class for the layout of a REST data-flow item. It binds the shared controls
 * (building-method and format combos, encoding, omit-root checkbox, build button) to the item that
 * Action holds, and leaves the direction-specific steps to virtual hooks that subclasses override.
 * RefreshView copies item state into the controls while _ModifiedByRefresh is set, so change
 * handlers skip writing the same values back. User edits write straight to the item. The build
 * button runs BuildLayout and then RefreshView again.
 */
using System;
using System.Windows;

using Selmerel.BaseControls;

using Selmerel.Core;

using Selmerel.DataTransfer.REST;

using Selmerel.RulesEngine;

using Selmerel.Transfer;

using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for RestLayoutEditorWPF.xaml
    /// </summary>
    public partial class RestLayoutEditorWPF : BaseDataFlowItemEditorControlWPF
    {
        public RestLayoutEditorWPF()
        {
            InitializeComponent();
            // Handlers are wired here, rewired on Loaded and removed on Unloaded, so every
            // subscription below must have a matching removal in UnsubscribeToEventHandlers.
            SubscribeToEventHanlders();
            // The constructor has already subscribed, so each Loaded event removes the handlers
            // before adding them again, which keeps one subscription per handler across repeated
            // load/unload cycles.
            Loaded += (s, e) => { UnsubscribeToEventHandlers(s, e); SubscribeToEventHanlders(); };
            Unloaded += UnsubscribeToEventHandlers;
        }

        private void UnsubscribeToEventHandlers(object sender, RoutedEventArgs e)
        {
            buttonBuildLayout.Click -= buttonBuildLayout_Click;
            textBoxSampleXml.TextChanged -= textBoxSampleXml_TextChanged;
            xmlSchemaOptions.FilePathChanged -= xmlSchemaOptions_FilePathChanged;
            enumComboBoxRestFormatType.SelectionChanged -= enumComboBoxRestFormatType_SelectedIndexChanged;
            enumComboBoxOptions.SelectionChanged -= enumComboBoxOptions_SelectedIndexChanged;
            comboBoxEncoding.SelectionChanged -= comboBoxEncoding_SelectedIndexChanged;
            checkBoxOmitRoot.Click -= CheckBoxOmitRoot_CheckedChanged;
        }

        private void SubscribeToEventHanlders()
        {
            buttonBuildLayout.Click += buttonBuildLayout_Click;
            textBoxSampleXml.TextChanged += textBoxSampleXml_TextChanged;
            xmlSchemaOptions.FilePathChanged += xmlSchemaOptions_FilePathChanged;
            enumComboBoxRestFormatType.SelectionChanged += enumComboBoxRestFormatType_SelectedIndexChanged;
            enumComboBoxOptions.SelectionChanged += enumComboBoxOptions_SelectedIndexChanged;
            comboBoxEncoding.SelectionChanged += comboBoxEncoding_SelectedIndexChanged;
            checkBoxOmitRoot.Click += CheckBoxOmitRoot_CheckedChanged;
        }

        /// <summary>
        /// Returns null here, so RefreshView skips filling the tree view unless a subclass supplies
        /// a layout.
        /// </summary>
        protected virtual BaseLayout BaseLayout
        {
            get { return null; }
        }

        /// <summary>
        /// Null when Action is not a DataflowItemDataRestBase, since the cast uses as.
        /// </summary>
        protected DataflowItemDataRestBase CurrentInstance =>
            (Action as DataflowItemDataRestBase);

        /// <summary>
        /// Hook run when the building-method combo changes, before HandleEnablingDisabling.
        /// </summary>
        protected virtual void HandleLayoutBuildingOptionChanged()
        {
        }

        protected virtual void BuildLayout()
        {
        }

        /// <summary>
        /// Hook called early in RefreshView, before the shared format, encoding and omit-root
        /// controls are filled.
        /// </summary>
        protected virtual void SetLayoutBuildingOptions()
        {
        }

        protected virtual void xmlSchemaOptions_FilePathChanged(object sender, EventArgs e)
        {
        }

        protected virtual void textBoxSampleXml_TextChanged(object sender, EventArgs e)
        {
        }

        protected virtual void enumComboBoxRestFormatType_SelectedIndexChanged(object sender,
            EventArgs e)
        {
        }

        /// <summary>
        /// Hook called near the end of RefreshView, after the shared controls are set and before
        /// visibility is updated, for the subclass's own fields.
        /// </summary>
        protected virtual void RefreshSpecific()
        {
        }

        private void enumComboBoxOptions_SelectedIndexChanged(object sender, EventArgs e)
        {
            HandleLayoutBuildingOptionChanged();
            HandleEnablingDisabling();
        }

        /// <summary>
        /// Hook that shows or hides controls for the current building method. It runs after each
        /// refresh and after each building-method change.
        /// </summary>
        protected virtual void HandleEnablingDisabling()
        {

        }

        /// <summary>
        /// The refresh runs only when BuildLayout completes, so a failed build leaves the view as
        /// it was. Only TransferException is caught and shown. Any other exception propagates.
        /// </summary>
        private void buttonBuildLayout_Click(object sender, EventArgs e)
        {
            try
            {
                BuildLayout();
                RefreshView();
            }
            catch (Transfer.TransferException exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        private void comboBoxEncoding_SelectedIndexChanged(object sender, EventArgs e)
        {
            CurrentInstance.EncodingName = comboBoxEncoding.SelectedEncodingName;
        }

        private void CheckBoxOmitRoot_CheckedChanged(object sender, EventArgs e)
        {
            // Set during RefreshView, so the value the refresh just assigned is not written back
            // to the item.
            if (_ModifiedByRefresh) return;
            CurrentInstance.SkipRoot = checkBoxOmitRoot.IsChecked.Value;
        }

        /// <summary>
        /// The flag stays set for the whole refresh, so every guarded handler fired by these
        /// assignments returns early.
        /// </summary>
        protected override void RefreshView()
        {
            _ModifiedByRefresh = true;
            if (BaseLayout?.Meta != null)
            {
                // Declares the layout's Meta under its own name in a fresh interpreter and gives
                // that context to the tree view.
                NetInterpreter interpreter = new NetInterpreter(false);
                interpreter.Declare(BaseLayout.Meta.Name, BaseLayout.Meta, true);
                treeView.NetContext = interpreter.Context;

                // Expands the first root node so the top level of the layout shows without a
                // click.
                if (treeView.Items != null && treeView.Items.Count > 0)
                {
                    ((BaseNode)treeView.Items[0]).IsExpanded = true;
                }
            }

            SetLayoutBuildingOptions();

            enumComboBoxRestFormatType.EnumType = typeof(RestFormatType);
            comboBoxEncoding.SelectedEncodingName = CurrentInstance.EncodingName;
            checkBoxOmitRoot.IsChecked = CurrentInstance.SkipRoot;

            RefreshSpecific();
            HandleEnablingDisabling();
            _ModifiedByRefresh = false;
        }
    }
}
