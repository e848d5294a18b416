/*
 * Persistable document window base whose constructor only runs the designer setup, adding no
 * behavior.
 */
using System.Windows.Forms;
using Selmerel.IDE;

namespace Selmerel.TransferFlowUI
{
    public partial class DocumentWindowTestCaseBase : DocumentWindowPersistableBase
    {
        public DocumentWindowTestCaseBase()
        {
            InitializeComponent();
        }
    }
}
