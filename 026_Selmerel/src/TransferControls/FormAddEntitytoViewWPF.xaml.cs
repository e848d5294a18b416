/*
 * A dialog that gives a diagram document to its embedded add-entity control and exposes the
 * actions chosen there through Modified. When closing, it refuses an OK result unless the control
 * reports that it can proceed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for FormAddEntityToViewWPF.xaml
    /// </summary>
    public partial class FormAddEntityToViewWPF
    {
        #region Properties

        internal IEnumerable<FlowDocumentItemAction> Modified => addEntityToViewControl1.SelectedActions;
        
        #endregion
        #region Constructors

        public FormAddEntityToViewWPF(DiagramViewDataModelBaseWpf diagramDocument)
        {
            InitializeComponent();

            Icon = IconManager.GetIcon(Localizable.Images.AddTablesToView);

            Closing += OnFormClosing;

            addEntityToViewControl1.DiagramDocument = diagramDocument;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// If the user confirms while OkToProceed is false, the close is cancelled, DialogResult is
        /// reset to null and the user is told to select an entity type. Closes with any other
        /// DialogResult pass through unchecked.
        /// </summary>
        private void OnFormClosing(object? sender, CancelEventArgs e)
        {
            if (DialogResult is true && !addEntityToViewControl1.OkToProceed())
            {
                DialogResult = null;
                InfoBoxWPF.ShowMessage(Localizable.Messages.AtLeastOneEntityTypeMustBeSelected.Text);
                e.Cancel =  true;
            }
            
        }
        #endregion
    }
}
