/*
 * Save-capable server window whose Save raises Saving and then returns false. Save and CanSave are
 * virtual, so derived windows can override them.
 */
using Selmerel.Core;
using Selmerel.IDE;

namespace Selmerel.ServerManager
{
    public class DocumentWindowCustomPersistableWPF : DocumentWindowServerBaseWPF, ISupportsSave
    {
        public DocumentWindowCustomPersistableWPF(IDocumentWindow holder) : base(holder, false)
        {
        }

        private void OnSaving()
        {
            Saving?.Invoke(this, EventArgs.Empty);
        }
        

        private void OnSaved()
        {
            Saved?.Invoke(this, EventArgs.Empty);
        }
        public virtual bool CanSave => true;
        public IFileContext Context { get; set; }
        public virtual bool Save()
        {
            OnSaving();
            // False tells the caller that nothing was saved.
            return false;
        }

        public event EventHandler Saving;

        public event EventHandler Saved;
    }
}
