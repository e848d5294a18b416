using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System.Windows.Forms;
using System.Linq;
using System.ComponentModel;

namespace Selmerel.SchedulerUI
{
    public class RestApiDeploymentGridControl : UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.dataGridView1 = new SelmerelDataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new System.Drawing.Size(785, 518);
            this.dataGridView1.TabIndex = 0;
            // 
            // RestApiDeploymentGridControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridView1);
            this.Name = "RestApiDeploymentGridControl";
            this.Size = new System.Drawing.Size(785, 518);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private static string STR_INDEX = "INDEX";
        private static string STR_FLOWNAME = "FLOWNAME";
        private static string STR_APIPATH = "APIPATH";
        private static string STR_DESCRIPTION = "DESCRIPTION";
        private static string STR_DEPLOYED = "DEPLOYED";
        private static string STR_FULLPATH = "FULLPATH";

        private DesignerContext _DesignerContext;
        private SelmerelDataGridView dataGridView1;

        public DesignerContext DesignerContext
        {
            get => _DesignerContext;
            set
            {
                _DesignerContext = value;
                FillGrid();
            }
        }

        public RestApiDeploymentGridControl()
        {
            InitializeComponent();
            AddColumns();
        }

        #region methods

        private void AddColumns()
        {
            dataGridView1.Columns.Clear();
            dataGridView1.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Index", Name = STR_INDEX });
            dataGridView1.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Flow Name", Name = STR_FLOWNAME });
            dataGridView1.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Api Path", Name = STR_APIPATH });
            dataGridView1.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Description", Name = STR_DESCRIPTION });
            dataGridView1.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "Deployed", Name = STR_DEPLOYED });
            dataGridView1.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Full Path", Name = STR_FULLPATH });
        }

        private void FillGrid()
        {
            if (_DesignerContext == null)
            {
                return;
            }

            dataGridView1.Rows.Clear();
            int index = 0;
            IProjectController projectController = JaldaLinContext.ProjectController;
            FileTypes fileType = FileTypes.Df;
            foreach (string path in projectController.FindFilesForExtension(fileType.ToString()).Select(p => p.Path))
            {
                AddRow(index++, (RDataflowDocument)FlowDocument.Load(path, DesignerContext?.DocumentContext?.Archive, null));
            }
        }

        private void AddRow(int index, RDataflowDocument document)
        {
            string flowName = FilePath.GetFileNameWithoutExtension(document.Name);
            string apiPath = document.GetInputItem().Resource;
            dataGridView1.Rows.Add(index, flowName, apiPath, "Sticky note", false, document.Name);
        }

        public RestApiDeployment BuildDeployment()
        {
            var deployment = new RestApiDeployment();
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                if (row.Cells[STR_DEPLOYED].Value is not true)
                {
                    continue;
                }
                var deploymentInfo = new ApiDeploymentInfo { FlowName = row.Cells[STR_FULLPATH].Value.ToString() };
                deployment.Deployments.Add(deploymentInfo);
            }

            return deployment;
        }

        #endregion
    }
}
