/*
 * Base page holding one TableInfoControl that fills the page. The designer turns on picking,
 * creating and replace/append, and lists only tables. Subclasses reach the control and
 * _OriginalTableName directly to change its modes and layout.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.TransferControls;
using Selmerel.Transfer.UiSupport;
using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards
{
    public class WizardPagePickTable : WizardPageBase
    {
        private IContainer components = null;
        /// <summary>
        /// Protected so that subclasses can set its usage, subscribe to its TableInfoChanged event
        /// and read the chosen table.
        /// </summary>
        protected TableInfoControl tableInfoControl;
        /// <summary>
        /// Set by subclasses when they fill the control, to hold the table name they loaded.
        /// </summary>
        protected string _OriginalTableName;

        public WizardPagePickTable()
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tableInfoControl = new Selmerel.WindowsControls.TableInfoControl();
            this.SuspendLayout();
            // 
            // tableInfoControl
            // 
            this.tableInfoControl.AllowSkinning = true;
            this.tableInfoControl.BackColor = System.Drawing.SystemColors.Window;
            this.tableInfoControl.CreateReplaceTableText = null;
            this.tableInfoControl.CurrentTableName = null;
            this.tableInfoControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableInfoControl.Location = new System.Drawing.Point(0, 0);
            this.tableInfoControl.Name = "tableInfoControl";
            this.tableInfoControl.PickTableText = null;
            this.tableInfoControl.Size = new System.Drawing.Size(567, 288);
            this.tableInfoControl.TabIndex = 0;
            this.tableInfoControl.TableControlUsage = ((Selmerel.WindowsControls.TableControlUsage)(((Selmerel.WindowsControls.TableControlUsage.PickTable | Selmerel.WindowsControls.TableControlUsage.CreateTable)
                        | Selmerel.WindowsControls.TableControlUsage.ReplaceAppendTable)));
            this.tableInfoControl.TableObjectTypes = Selmerel.Core.TableObjectTypes.Table;
            // 
            // WizardPagePickTable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableInfoControl);
            this.Name = "WizardPagePickTable";
            this.Size = new System.Drawing.Size(567, 288);
            this.ResumeLayout(false);
        }
    }
}
