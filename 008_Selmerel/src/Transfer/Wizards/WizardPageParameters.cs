/*
 * Hosts a ParametersEditorControl that fills the page. When the wizard's item is a
 * DataflowItemDataParameter, the page hands the editor both that item and the designer's document.
 */
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// Wizard page to configure variables.
    /// </summary>
    [PageProperties(ImageName = "MapPage", Title = "Variables Properties", Tooltip = "Variables Properties")]
    public class WizardPageParameters : WizardPageBase
    {
        #region Data Members
        /// <summary>
        /// Protected, so derived pages can reach the editor that InitializeComponent creates.
        /// </summary>
        protected ParametersEditorControl _ParamEditorControl;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WizardPageParameters"/> class.
        /// </summary>
        public WizardPageParameters()
        {            
            InitializeComponent();                
        }

        #endregion

        #region WizardPageBase Member

        /// <summary>
        /// Called when <see cref="Action"/> has changed.
        /// </summary>
        protected override void OnActionChanged()
        {
           
            var ParameterDetail = this.ItemData as DataflowItemDataParameter;
            if (ParameterDetail == null)
                return;

            // Set only for a parameter item; any other item leaves the editor's Document and
            // Action unchanged.
            _ParamEditorControl.Document = this.DesignerContext.Document;        
            _ParamEditorControl.Action = this.ItemData as DataflowItemDataParameter;
        }


        #endregion

        /// <summary>
        /// No AutoScaleMode or page Size is set here; the editor is docked to fill whatever size
        /// the page has.
        /// </summary>
        private void InitializeComponent()
        {
            this._ParamEditorControl = new Selmerel.TransferControls.ParametersEditorControl();
            this.SuspendLayout();
            // 
            // ParametersEditorControl
            // 
            this._ParamEditorControl.BackColor = System.Drawing.SystemColors.Window;
            this._ParamEditorControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._ParamEditorControl.Location = new System.Drawing.Point(0, 0);
            this._ParamEditorControl.Name = "ParametersEditorControl";
            this._ParamEditorControl.Size = new System.Drawing.Size(529, 302);
            this._ParamEditorControl.TabIndex = 0;
            // 
            // WizardPageParameters
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this._ParamEditorControl);
            this.Name = "WizardPageParameters";
            this.ResumeLayout(false);
        }
    }
}
