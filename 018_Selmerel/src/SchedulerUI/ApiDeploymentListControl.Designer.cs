using System.Collections.Generic;

namespace Selmerel.SchedulerUI
{
    public class ApiDeploymentListControl : System.Windows.Forms.UserControl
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
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeaderId = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderBasePath = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderConfigPath = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderProjectPath = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderId,
            this.columnHeaderName,
            this.columnHeaderBasePath,
            this.columnHeaderConfigPath,
            this.columnHeaderProjectPath});
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.FullRowSelect = true;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(975, 765);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderId
            // 
            this.columnHeaderId.Text = "Id";
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = "Name";
            this.columnHeaderName.Width = 130;
            // 
            // columnHeaderBasePath
            // 
            this.columnHeaderBasePath.Text = "BasePath";
            this.columnHeaderBasePath.Width = 164;
            // 
            // columnHeaderConfigPath
            // 
            this.columnHeaderConfigPath.Text = "Config Path";
            // 
            // columnHeaderProjectPath
            // 
            this.columnHeaderProjectPath.Text = "Project Path";
            // 
            // ApiDeploymentListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listView1);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "ApiDeploymentListControl";
            this.Size = new System.Drawing.Size(975, 765);
            this.ResumeLayout(false);

        }

        #endregion

        #region Delegates

        public delegate void SelectionChanged(Core.RestApiDeployment deploymentInfo);

        #endregion

        #region Events

        public event SelectionChanged OnSelectionChanged;
        #endregion

        #region Fields
        private List<Core.RestApiDeployment> _RestApiDeployments;
        private System.Windows.Forms.ColumnHeader columnHeaderBasePath;
        private System.Windows.Forms.ColumnHeader columnHeaderConfigPath;
        private System.Windows.Forms.ColumnHeader columnHeaderId;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.ColumnHeader columnHeaderProjectPath;
        private System.Windows.Forms.ListView listView1;
        #endregion

        #region Properties
        public Core.RestApiDeployment SelectedDeployment => listView1?.SelectedItems.Count > 0 ? listView1.SelectedItems[0].Tag as Core.RestApiDeployment : null;

        public List<Core.RestApiDeployment> RestApiDeployments
        {
            get => _RestApiDeployments;
            set
            {
                _RestApiDeployments = value;
                if (_RestApiDeployments != null)
                {
                    RefreshView();
                }
            }
        }
        #endregion
        #region constructors
        public ApiDeploymentListControl()
        {
            InitializeComponent();
            
            listView1.SelectedIndexChanged+= ListView1_SelectedIndexChanged;
        }
        #endregion
        #region Methods

        private void RefreshView()
        {
            FillListView();
        }

        private void FillListView()
        {
            listView1.Items.Clear();
            foreach (var restApiDeployment in _RestApiDeployments)
            {
                var viewItem = new System.Windows.Forms.ListViewItem(
                    new[]
                    {
                        restApiDeployment.Id.ToString(),
                        restApiDeployment.Name,
                        null,
                        restApiDeployment.UserConfigFilePath,
                        restApiDeployment.UserArchiveFilePath,
                    })
                {
                    Tag = restApiDeployment,
                };
                listView1.Items.Add(viewItem);
            }
        }

        private void ListView1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            System.Windows.Forms.ListView ListControl = sender as System.Windows.Forms.ListView;
            if (ListControl == null || ListControl.SelectedItems.Count <= 0)
            {
                return;
            }

            var selectedItem = ListControl?.SelectedItems[0];
            var selectedRestDeployment = selectedItem?.Tag as Core.RestApiDeployment;
            if (selectedItem != null)
            {
                OnSelectionChanged?.Invoke(selectedRestDeployment);
            }
        }

        #endregion
    }
}
