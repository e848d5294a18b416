using System;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.WindowsControls;

using Selmerel.Transfer;
using System.Collections.Generic;
using System.Windows.Forms;

using System.ComponentModel;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// A REST API Pagination Editor wizard page
    /// </summary>
    [PageProperties(Title = "Pagination Options", Tooltip = "Pagination Options", ImageName = "")]
    public class WizardPageRestApiPagination : WizardPageBase
    {
        private IContainer components;

        /// <summary>
        /// Wizard Constructor
        /// </summary>
        public WizardPageRestApiPagination()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Instance of REST API flow data item
        /// </summary>
        private DataflowItemDataRestOpenApi _ItemData
        {
            get
            {
                return ItemData as DataflowItemDataRestOpenApi;
            }
        }

        /// <summary>
        /// Instance of pagination field of REST API data item
        /// </summary>
        private PaginationFieldsBase paginationFields
        {
            get
            {
                // This assumes ItemData is a DataflowItemDataRestOpenApi. For any other item
                // _ItemData is null and this access throws.
                return _ItemData.PaginationFields;
            }
        }

        /// <summary>
        /// Executes when the Action is changed
        /// </summary>
        protected override void OnActionChanged()
        {
            // Check if it's REST API flow data item
            if (!(ItemData is DataflowItemDataRestOpenApi restOpenApi))
                return;

            // The pagination control edits this item's pagination settings.
            apiPaginationControl1.ItemData = restOpenApi;
        }

        /// <summary>
        /// Decides if next page can be set on the wizard.
        /// Controls movement to next wizard page.
        /// </summary>
        public override bool CanMoveNext
        {
            get
            {
                return ValidateEx();
            }
        }

        private bool ValidateEx()
        {
            List<string> errors = new List<string>();

            // Validate adds a message to errors for each problem. On success the fields are saved
            // and Next is allowed. On failure all messages are shown, one per line, and Next is
            // blocked.
            if (apiPaginationControl1.ItemData.PaginationFields.Validate(errors))
            {
                SavePaginationInfo();
                return true;
            }
            InfoBox.ShowError(errors.ToDelimitedString("\n"));
            return false;
        }

        /// <summary>
        /// Saves the pagination fields information to the REST API data item
        /// </summary>
        private void SavePaginationInfo()
        {
            // The fields are taken from the control's item and assigned to this page's item.
            var paginationFields = apiPaginationControl1.ItemData.PaginationFields;

            _ItemData.PaginationFields = paginationFields;
        }

        /// <summary>
        /// Releases resources used by the wizard.
        /// May be overridden in derived classes; but base 
        /// method should be called to release resources used
        /// by the base wizard page.
        /// </summary>
        /// <param name="disposing"><c>true</c> if managed resources
        /// should be disposed; otherwise, <c>false</c>.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Control Handling

        private void InitializeComponent()
        {
            this.apiPaginationControl1 = new Selmerel.WindowsControls.ApiPaginationControl();
            this.SuspendLayout();
            // 
            // apiPaginationControl1
            // 
            this.apiPaginationControl1.BackColor = System.Drawing.SystemColors.Window;
            this.apiPaginationControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.apiPaginationControl1.ItemData = null;
            this.apiPaginationControl1.Location = new System.Drawing.Point(0, 0);
            this.apiPaginationControl1.Margin = new System.Windows.Forms.Padding(7, 10, 7, 10);
            this.apiPaginationControl1.Name = "apiPaginationControl1";
            this.apiPaginationControl1.Size = new System.Drawing.Size(882, 581);
            this.apiPaginationControl1.TabIndex = 0;
            // 
            // WizardPageRestApiPagination
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.apiPaginationControl1);
            this.Margin = new System.Windows.Forms.Padding(7, 10, 7, 10);
            this.Name = "WizardPageRestApiPagination";
            this.Size = new System.Drawing.Size(882, 581);
            this.ResumeLayout(false);

        }
        #endregion

        private ApiPaginationControl apiPaginationControl1;
    }
}
