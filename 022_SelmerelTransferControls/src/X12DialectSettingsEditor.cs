/*
 * Shows the X12Settings held in CurrentInstance across four tabs: a settings property grid,
 * inbound and outbound transaction map editors, and a grid over the partner's sequence objects.
 * RefreshView pushes Partner and the settings' transaction collections into the child editors, so
 * Partner must be set before it runs.
 */
using System.Windows.Forms;
using Selmerel.Edi;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Represents the X12 dialect settings editor.
    /// </summary>
    internal partial class X12DialectSettingsEditor : BaseControl
    {
        public EdiPartner Partner;

        public X12DialectSettingsEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The as cast gives null when CurrentInstance holds another type.
        /// </summary>
        private X12Settings X12Settings => CurrentInstance as X12Settings;

        protected override void RefreshView()
        {
            propertyGridX12Settings.SelectedObject = X12Settings;

            propertyGridX12Settings.ExpandAllGridItems();

            transactionMapEditorInbound.Partner = Partner;
            transactionMapEditorInbound.CurrentInstance = X12Settings.InboundTransactions;

            transactionMapEditorOutbound.Partner = Partner;
            transactionMapEditorOutbound.CurrentInstance = X12Settings.OutboundTransactions;

            // A new SequencesShadow wrapper is built on every refresh.
            propertyGridSequences.SelectedObject = new SequencesShadow(Partner.SequenceObjects);

            propertyGridX12Settings.ToolbarVisible = false;
            propertyGridX12Settings.PropertySort = PropertySort.CategorizedAlphabetical;
        }
    }
}
