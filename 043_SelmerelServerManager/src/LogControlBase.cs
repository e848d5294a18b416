using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.TransferControls;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Log Control base.
    /// </summary>
    public class LogControlBase : GridLogControl
    {
        private IContainer components;

        protected override void Dispose(bool disposing)
        {
            // The components container is only released on an explicit dispose, not from a
            // finalizer, and the base grid log control is always disposed afterwards.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LogControlBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "LogControlBase";
            this.Size = new System.Drawing.Size(382, 352);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
