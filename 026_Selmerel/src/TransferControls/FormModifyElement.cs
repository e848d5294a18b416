/*
 * Hosts a layout editor for a table's item data in an OK/Cancel dialog. It remembers the dialog
 * size across instances through the static ControlSize.PreservedSize.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.WindowsControls;
using Selmerel.Transfer;
using Selmerel.Transfer.Wizards;

namespace Selmerel.TransferControls
{
    public class FormModifyElement : OKCancelDialogForm
    {
        private DataModelItemDataEntityTable _ItemData;
        private System.ComponentModel.IContainer components;
        private WizardPageLayoutEditor wizardPageDataModelLayout1;
        public DbLayoutField Element { get; set; }
        public DataModelItemDataEntityTable ItemData
        {
            get => _ItemData;
            set
            {
                // Null is ignored, so once set the item data can be replaced but not cleared, and
                // the editor refreshes only for real values.
                if (value == null)
                {
                    return;
                }

                _ItemData = value;

                RefreshControls();
            }
        }

        public FormModifyElement()
        {
            InitializeComponent();
            // Opens at the last size any instance had, or at 914 by 339 before any resize.
            this.Size = ControlSize.PreservedSize;
		}

        private void RefreshControls()
        {
            wizardPageDataModelLayout1.ItemData = ItemData;
        }

        /// <summary>
        /// Resize events from both the form and the layout editor come here, and both store the
        /// form's own size.
        /// </summary>
        private void FormModifyElement_Resize(object sender, EventArgs e)
        {
            ControlSize.PreservedSize = this.Size;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            wizardPageDataModelLayout1 = new WizardPageLayoutEditor();
            panelBody.SuspendLayout();
            SuspendLayout();

            panelBody.Controls.Add(wizardPageDataModelLayout1);
            panelBody.Size = new System.Drawing.Size(914, 339);

            wizardPageDataModelLayout1.AllowSkinning = true;
            wizardPageDataModelLayout1.ApplyControlFormatting = false;
            wizardPageDataModelLayout1.AutoScroll = true;
            wizardPageDataModelLayout1.BackColor = SystemColors.Window;
            wizardPageDataModelLayout1.DesignerContext = null;
            wizardPageDataModelLayout1.Dock = DockStyle.Fill;
            wizardPageDataModelLayout1.DocumentMetaObject = null;
            wizardPageDataModelLayout1.ItemData = null;
            wizardPageDataModelLayout1.Location = new Point(0, 0);
            wizardPageDataModelLayout1.Name = "wizardPageDataModelLayout1";
            wizardPageDataModelLayout1.Size = new System.Drawing.Size(914, 339);
            wizardPageDataModelLayout1.TabIndex = 0;
            wizardPageDataModelLayout1.Resize += FormModifyElement_Resize;

            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(914, 362);
            helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
            Name = "FormModifyElement";
            ShowCancel = true;
            helpProvider.SetShowHelp(this, true);
            Text = "FormModifyElement";
            Resize += FormModifyElement_Resize;

            panelBody.ResumeLayout(false);
            ResumeLayout(false);
        }
    }

    public class ControlSize
    {
        /// <summary>
        /// Shared by every FormModifyElement; each resize overwrites it.
        /// </summary>
        public static System.Drawing.Size PreservedSize = new System.Drawing.Size(914, 339);
        public ControlSize() { }
    }
}
