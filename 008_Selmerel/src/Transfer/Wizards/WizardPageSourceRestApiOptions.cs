using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// Advanced service options page; its content comes only from EditorControlType, and it adds no
    /// logic of its own.
    /// </summary>
    [PageProperties(ImageName="", Title="Service Options",
        Tooltip="Advanced Service Options")]
    public class WizardPageSourceRestApiOptions : WizardPageFlowBase
    {
        private System.ComponentModel.IContainer components;

        public WizardPageSourceRestApiOptions()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Editor control type the flow page base hosts for this page.
        /// </summary>
        protected override Type EditorControlType
        {
            get { return typeof(RestRequestResponseOptions); }
        }

        ///<summary>
        /// Clean up any resources being used.
        ///</summary>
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
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion
    }
}
