/*
 * Edits the message queue settings of a dataflow source item: the provider chosen in an enum combo
 * box and the channel typed in a text box. RefreshView copies the item's values into the controls.
 * The change handlers copy control values back into the item. The _ModifiedByRefresh flag keeps
 * the values a refresh loads from being written straight back.
 */
using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Event_Editors
{
    /// <summary>
    /// Interaction logic for MqInputEditorWPF.xaml
    /// </summary>
    public partial class MqInputEditorWPF : BaseDataFlowItemEditorControlWPF
    {
        public MqInputEditorWPF()
        {
            InitializeComponent();

            // The combo box gets its enum type before any handler is attached.
            FillCombos();

            // Handlers are attached last, so events raised during setup reach no handler.
            textBoxChannel.TextChanged += textBoxChannel_TextChanged;
            comboBoxProvider.SelectionChanged += comboBoxProvider_SelectedIndexChanged;
        }

        /// <summary>
        /// Recast on each access to the current Action, so a different Action type throws
        /// InvalidCastException.
        /// </summary>
        private DataflowItemDataSourceMq CurrentInstance => (DataflowItemDataSourceMq)Action;

        private void FillCombos()
        {
            comboBoxProvider.EnumType = typeof(MessageQueueProviderType);
        }

        protected override void RefreshView()
        {
            // While this is true, both change handlers return early, so loading the item into the
            // controls doesn't count as a user edit.
            _ModifiedByRefresh = true;
            
            comboBoxProvider.CurrentEnumValue = CurrentInstance.MqInfo.MessageQueueProviderType;
            textBoxChannel.Text = CurrentInstance.MqInfo.Channel;
            
            _ModifiedByRefresh = false;
        }

        private void comboBoxProvider_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            
            // CurrentEnumValue holds an object, so it is cast back to MessageQueueProviderType
            // before it is stored.
            CurrentInstance.MqInfo.MessageQueueProviderType = (MessageQueueProviderType)comboBoxProvider.CurrentEnumValue;
        }

        private void textBoxChannel_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            
            // Runs on every keystroke, so the item always holds the box's current text.
            CurrentInstance.MqInfo.Channel = textBoxChannel.Text;
        }


        /// <summary>
        /// The base strings are set first, then the two labels get their localized captions.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            label1.Content = Localizable.Controls.MqInputEditor_label1_Text;
            label3.Content = Localizable.Controls.MqInputEditor_label3_Text;
        }
    }
}
