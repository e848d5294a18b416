using System.ComponentModel;

namespace Selmerel.TransferControls
{
    partial class EntityListTree
    {
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            components = new Container();
        }

        #endregion
    }
}
