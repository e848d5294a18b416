/*
 * Base document window for server content whose saving is done by event subscribers. CanSave is
 * true unless a subclass overrides it. Save raises Saving so handlers can do the work, then
 * returns false.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class DocumentWindowCustomPersistable : DocumentWindowServerBase, ISupportsSave
    {

        public virtual bool CanSave
        {
            get
            {
                return true;
            }
        }

        public IFileContext Context { get; set; }

        public virtual bool Save()
        {
            // Handlers run before the false result is returned, and subclasses that override Save
            // choose their own result.
            OnSaving();
            return false;
        }

        public DocumentWindowCustomPersistable()
        {
        }


        public event EventHandler Saving;
        public event EventHandler Saved;
        void OnSaving()
        {
            Saving?.Invoke(this, EventArgs.Empty);
        }

        void OnSaved()
        {
            Saved?.Invoke(this, EventArgs.Empty);
        }
    }
}
