namespace Selmerel.TransferControls
{
    partial class DocumentWindowLoadSettings
    {
        private System.ComponentModel.IContainer components;

        public SyncMapControl syncMapControl;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            syncMapControl = new SyncMapControl();
            SuspendLayout();
            // 
            // ctrlSyncMap
            // 
            syncMapControl.Dock = System.Windows.Forms.DockStyle.Fill;
            syncMapControl.Location = new System.Drawing.Point(0, 0);
            syncMapControl.Name = "ctrlSyncMap";
            syncMapControl.Size = new System.Drawing.Size(618, 459);
            syncMapControl.TabIndex = 0;
            // 
            // DocumentWindowLoadSettings
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(syncMapControl);
            Name = "DocumentWindowLoadSettings";
            Size = new System.Drawing.Size(618, 459);
            ResumeLayout(false);
        }


        #endregion
    }
}
