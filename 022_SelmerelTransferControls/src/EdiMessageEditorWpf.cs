using Selmerel.Edi;

namespace Selmerel.TransferControls
{           
    public class EdiMessageEditorWpf : EdiNodeMetaEditorWpf
    {
        private EdiMessage EdiMessage => (EdiMessage) this.CurrentInstance;
        protected override void RefreshView()
        {
            // Element nodes are switched off first, so the setting is already in place when the
            // inherited refresh runs.
            NodeMetaTree.ShowElementNode = false;
            base.RefreshView();
        }
    }
}
