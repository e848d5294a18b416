/*
 * Edits the settings of the CRUD endpoint behind the selected tree node. SelectedNodeChanged
 * receives the node, and SetEndpointInfo takes the node's DbEndpointCrudInfo and adjusts which
 * options apply to its operation type. RefreshView then copies the values into the controls. Each
 * change handler writes straight back to that same object, so edits land on the node's endpoint
 * info without a separate save step. ModifiedByRefresh is raised while RefreshView sets the
 * controls, so the change events those assignments raise are not written back. HandleChecks keeps
 * at least one of Sync and Async ticked.
 */
using Selmerel.Core;
using Selmerel.WindowsControls;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Selmerel.ServerManager
{
    public class CrudInfoControl : BaseUserControl
    {
        /// <summary>
        /// The object returned by the selected method node's GetEndpointInfo. The handlers edit it
        /// in place.
        /// </summary>
        private DbEndpointCrudInfo EndpointInfo;
        private bool ModifiedByRefresh;
        /// <summary>
        /// Kept so that a key change can rename the node to the endpoint's new resource.
        /// </summary>
        private TreeNode SelectedNode;
        private IContainer components;
        private GroupBox groupBoxMain;
        private ComboBox comboBoxKeys;
        private Label labelUrlKey;
        private RichTextBox descriptionBox;
        private Label label1;
        private CheckBox checkBoxEnableSort;
        private CheckBox checkBoxEnableFilter;
        private CheckBox checkBoxIsAsync;
        private CheckBox checkBoxEnablePagination;
        private CheckBox checkboxSync;

        public CrudInfoControl()
        {
            InitializeComponent();

            checkBoxIsAsync.CheckedChanged += CheckBoxIsAsync_CheckedChanged;
            checkBoxEnableFilter.CheckedChanged += CheckBoxEnableFilter_CheckedChanged;
            checkBoxEnableSort.CheckedChanged += CheckBoxEnableSort_CheckedChanged;
            checkBoxEnablePagination.CheckedChanged += CheckBoxEnablePagination_CheckedChanged;
            descriptionBox.TextChanged += DescriptionBox_TextChanged;
            comboBoxKeys.SelectedIndexChanged += ComboBoxKeys_SelectedIndexChanged;
            checkboxSync.CheckedChanged += CheckboxSync_CheckedChanged;
        }

        private void CheckboxSync_CheckedChanged(object sender, EventArgs e)
        {
            if (ModifiedByRefresh)
                return;

            EndpointInfo.IsSync = checkboxSync.Checked;
            HandleChecks();
        }

        private void HandleChecks()
        {
            // When both boxes are cleared, Sync is forced back on; for example, unticking Sync
            // while Async is off re-ticks Sync. That assignment raises CheckboxSync_CheckedChanged
            // again, which writes IsSync and calls this method once more; this time Sync is
            // checked, so it stops.
            if (!checkBoxIsAsync.Checked && !checkboxSync.Checked)
            {
                EndpointInfo.IsSync = checkboxSync.Checked = true;
            }
        }

        private void ComboBoxKeys_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ModifiedByRefresh)
                return;

            var column = comboBoxKeys.Items[comboBoxKeys.SelectedIndex];

            // Changing the key column changes the endpoint's description and resource. Both are
            // therefore read back into the text box and the node label afterwards.
            EndpointInfo.SetKeyColumn(column);

            descriptionBox.Text = EndpointInfo.Description;
            SelectedNode.Text = EndpointInfo.Resource;
        }

        private void DescriptionBox_TextChanged(object sender, EventArgs e)
        {
            if (ModifiedByRefresh)
                return;

            EndpointInfo.Description = descriptionBox.Text;
        }

        private void CheckBoxEnablePagination_CheckedChanged(object sender, EventArgs e)
        {
            if (ModifiedByRefresh)
                return;

            EndpointInfo.EnablePagination = checkBoxEnablePagination.Checked;
        }

        private void CheckBoxEnableSort_CheckedChanged(object sender, EventArgs e)
        {
            if (ModifiedByRefresh)
                return;

            EndpointInfo.EnableSort = checkBoxEnableSort.Checked;
        }

        private void CheckBoxEnableFilter_CheckedChanged(object sender, EventArgs e)
        {
            if (ModifiedByRefresh)
                return;

            EndpointInfo.EnableFilter = checkBoxEnableFilter.Checked;
        }

        private void CheckBoxIsAsync_CheckedChanged(object sender, EventArgs e)
        {
            if (ModifiedByRefresh)
                return;

            EndpointInfo.IsAsync = checkBoxIsAsync.Checked;
            HandleChecks();
        }

        public void SelectedNodeChanged(TreeNode treeNode)
        {
            // No selection or a table node hides the panel. Any other node that is not a method
            // node leaves the panel as it was.
            if (treeNode is null || treeNode is CrudTableNode)
            {
                groupBoxMain.Visible = false;
                return;
            }

            if (treeNode is CrudMethodNode methodNode)
            {
                SetEndpointInfo(methodNode);
            }
        }

        private void SetEndpointInfo(CrudMethodNode methodNode)
        {
            // EndpointInfo must be set before the two calls below, since both read it.
            EndpointInfo = methodNode.GetEndpointInfo();
            HideTypeDepedentOptions();
            groupBoxMain.Visible = true;
            SelectedNode = methodNode;
            RefreshView();
        }

        private void HideTypeDepedentOptions()
        {
            var visible = EndpointInfo.SupportsFilterSortPagination();
            checkBoxEnableSort.Visible = checkBoxEnablePagination.Visible = checkBoxEnableFilter.Visible = visible;

            // The sort, filter and pagination checkboxes sit at the bottom of the group, so the
            // box is shortened when they are hidden.
            groupBoxMain.Height = visible ? 400 : 290;

            // The key choice is disabled for Post and GetAll and enabled for every other operation
            // type.
            comboBoxKeys.Enabled = EndpointInfo.Crudtype is not (CrudOperationType.Post or CrudOperationType.GetAll);
        }

        private void RefreshView()
        {
            ModifiedByRefresh = true;
            checkBoxIsAsync.Checked = EndpointInfo.IsAsync;
            checkboxSync.Checked = EndpointInfo.IsSync;
            checkBoxEnableFilter.Checked = EndpointInfo.EnableFilter;
            checkBoxEnableSort.Checked = EndpointInfo.EnableSort;
            checkBoxEnablePagination.Checked = EndpointInfo.EnablePagination;
            descriptionBox.Text = EndpointInfo.Description;
            
            // Clearing and refilling the list stay under the guard, since both can raise
            // SelectedIndexChanged.
            comboBoxKeys.Items.Clear();

            var columnNames = EndpointInfo.Table.Columns.Select(x => x.Name).ToArray();

            comboBoxKeys.Items.AddRange(columnNames);
            // With no key column the selected item is null, which leaves nothing selected.
            comboBoxKeys.SelectedItem = EndpointInfo.KeyColumn?.Name;
            ModifiedByRefresh = false;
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
            this.groupBoxMain = new System.Windows.Forms.GroupBox();
            this.checkBoxEnablePagination = new System.Windows.Forms.CheckBox();
            this.checkBoxEnableSort = new System.Windows.Forms.CheckBox();
            this.checkBoxEnableFilter = new System.Windows.Forms.CheckBox();
            this.checkBoxIsAsync = new System.Windows.Forms.CheckBox();
            this.checkboxSync = new System.Windows.Forms.CheckBox();
            this.descriptionBox = new System.Windows.Forms.RichTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxKeys = new System.Windows.Forms.ComboBox();
            this.labelUrlKey = new System.Windows.Forms.Label();
            this.groupBoxMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxMain
            // 
            this.groupBoxMain.Controls.Add(this.checkBoxEnablePagination);
            this.groupBoxMain.Controls.Add(this.checkBoxEnableSort);
            this.groupBoxMain.Controls.Add(this.checkBoxEnableFilter);
            this.groupBoxMain.Controls.Add(this.checkBoxIsAsync);
            this.groupBoxMain.Controls.Add(this.checkboxSync);
            this.groupBoxMain.Controls.Add(this.descriptionBox);
            this.groupBoxMain.Controls.Add(this.label1);
            this.groupBoxMain.Controls.Add(this.comboBoxKeys);
            this.groupBoxMain.Controls.Add(this.labelUrlKey);
            this.groupBoxMain.Location = new System.Drawing.Point(3, 3);
            this.groupBoxMain.Name = "groupBox1";
            this.groupBoxMain.Size = new System.Drawing.Size(482, 350);
            this.groupBoxMain.TabIndex = 0;
            this.groupBoxMain.TabStop = false;
            this.groupBoxMain.Text = "Endpoint Configuration";
            // 
            // checkBoxEnablePagination
            // 
            this.checkBoxEnablePagination.AutoSize = true;
            this.checkBoxEnablePagination.Checked = true;
            this.checkBoxEnablePagination.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxEnablePagination.Location = new System.Drawing.Point(25, 322);
            this.checkBoxEnablePagination.Name = "checkBoxEnablePagination";
            this.checkBoxEnablePagination.Size = new System.Drawing.Size(112, 17);
            this.checkBoxEnablePagination.TabIndex = 7;
            this.checkBoxEnablePagination.Text = "Enable Pagination";
            this.checkBoxEnablePagination.UseVisualStyleBackColor = true;
            // 
            // checkBoxEnableSort
            // 
            this.checkBoxEnableSort.AutoSize = true;
            this.checkBoxEnableSort.Checked = true;
            this.checkBoxEnableSort.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxEnableSort.Location = new System.Drawing.Point(25, 289);
            this.checkBoxEnableSort.Name = "checkBoxEnableSort";
            this.checkBoxEnableSort.Size = new System.Drawing.Size(81, 17);
            this.checkBoxEnableSort.TabIndex = 6;
            this.checkBoxEnableSort.Text = "Enable Sort";
            this.checkBoxEnableSort.UseVisualStyleBackColor = true;
            // 
            // checkBoxEnableFilter
            // 
            this.checkBoxEnableFilter.AutoSize = true;
            this.checkBoxEnableFilter.Checked = true;
            this.checkBoxEnableFilter.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxEnableFilter.Location = new System.Drawing.Point(25, 256);
            this.checkBoxEnableFilter.Name = "checkBoxEnableFilter";
            this.checkBoxEnableFilter.Size = new System.Drawing.Size(84, 17);
            this.checkBoxEnableFilter.TabIndex = 5;
            this.checkBoxEnableFilter.Text = "Enable Filter";
            this.checkBoxEnableFilter.UseVisualStyleBackColor = true;
            // 
            // checkboxSync
            // 
            this.checkboxSync.AutoSize = true;
            this.checkboxSync.Checked = true;
            this.checkboxSync.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkboxSync.Location = new System.Drawing.Point(25, 224);
            this.checkboxSync.Name = "checkboxSync";
            this.checkboxSync.Size = new System.Drawing.Size(104, 17);
            this.checkboxSync.TabIndex = 4;
            this.checkboxSync.Text = "Sync";
            this.checkboxSync.UseVisualStyleBackColor = true;
            // 
            // checkBoxIsAsync
            // 
            this.checkBoxIsAsync.AutoSize = true;
            this.checkBoxIsAsync.Checked = false;
            this.checkBoxIsAsync.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.checkBoxIsAsync.Location = new System.Drawing.Point(25, 191);
            this.checkBoxIsAsync.Name = "checkBoxIsAsync";
            this.checkBoxIsAsync.Size = new System.Drawing.Size(104, 17);
            this.checkBoxIsAsync.TabIndex = 4;
            this.checkBoxIsAsync.Text = "Async";
            this.checkBoxIsAsync.UseVisualStyleBackColor = true;
            // 
            // descriptionBox
            // 
            this.descriptionBox.Location = new System.Drawing.Point(92, 70);
            this.descriptionBox.Name = "richTextBox1";
            this.descriptionBox.Size = new System.Drawing.Size(379, 97);
            this.descriptionBox.TabIndex = 3;
            this.descriptionBox.Text = "";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(22, 70);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Description:";
            // 
            // comboBoxKeys
            // 
            this.comboBoxKeys.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxKeys.FormattingEnabled = true;
            this.comboBoxKeys.Location = new System.Drawing.Point(92, 31);
            this.comboBoxKeys.Name = "comboBox1";
            this.comboBoxKeys.Size = new System.Drawing.Size(208, 21);
            this.comboBoxKeys.TabIndex = 1;
            // 
            // labelUrlKey
            // 
            this.labelUrlKey.AutoSize = true;
            this.labelUrlKey.Location = new System.Drawing.Point(22, 31);
            this.labelUrlKey.Name = "labelUrlKey";
            this.labelUrlKey.Size = new System.Drawing.Size(28, 13);
            this.labelUrlKey.TabIndex = 0;
            this.labelUrlKey.Text = "Key:";
            // 
            // CrudInfoControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxMain);
            this.Name = "CrudInfoControl";
            this.Size = new System.Drawing.Size(494, 334);
            this.groupBoxMain.ResumeLayout(false);
            this.groupBoxMain.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
