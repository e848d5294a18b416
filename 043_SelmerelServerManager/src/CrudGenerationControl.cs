/*
 * Hosts a two-pane view: a tree of CRUD endpoints on the left and a detail control on the right,
 * separated by a splitter. Build fills the tree from the database and table info, then passes the
 * tree's current selection to the detail control. Later selection changes in the tree are
 * forwarded to the detail control the same way. GetCrudEndpoints returns the endpoint collection
 * the tree exposes.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Selmerel.ServerManager
{
    public class CrudGenerationControl : Selmerel.WindowsControls.BaseUserControl
    {
        private IContainer components;

        public CrudGenerationControl()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because Tree is only created there and is null
            // before that call.
            Tree.TreeNodeSelectionChanged += Tree_TreeNodeSelectionChanged;
        }

        public void Build(Core.DatabaseInfo dbInfo, Core.TableInfoList tableInfos)
        {
            Tree.Build(dbInfo, tableInfos);
            // Refreshes the detail pane with whatever node is selected once the tree has been
            // rebuilt.
            SelectedNodeChanged(Tree.SelectedNode);
        }

        public void SelectedNodeChanged(TreeNode treeNode)
        {
            InfoControl.SelectedNodeChanged(treeNode);
        }

        private void Tree_TreeNodeSelectionChanged(TreeNode treeNode)
        {
            SelectedNodeChanged(treeNode);
        }

        public Core.CrudEndpointsDictionary GetCrudEndpoints()
        {
            return Tree.CrudEndpoints;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            panelTree = new System.Windows.Forms.Panel();
            groupBox1 = new System.Windows.Forms.GroupBox();
            Tree = new CrudGenerationTree();
            splitter = new System.Windows.Forms.Splitter();
            panelRight = new System.Windows.Forms.Panel();
            InfoControl = new CrudInfoControl();
            panelTree.SuspendLayout();
            groupBox1.SuspendLayout();
            panelRight.SuspendLayout();
            SuspendLayout();

            panelTree.BackColor = System.Drawing.SystemColors.Window;
            panelTree.Controls.Add(groupBox1);
            panelTree.Dock = System.Windows.Forms.DockStyle.Left;
            panelTree.Location = new System.Drawing.Point(0, 0);
            panelTree.Margin = new System.Windows.Forms.Padding(4);
            panelTree.Name = "panelTree";
            panelTree.Size = new System.Drawing.Size(250, 482);
            panelTree.TabIndex = 4;
            groupBox1.Controls.Add(Tree);
            groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBox1.Location = new System.Drawing.Point(0, 0);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(250, 482);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "CRUD Endpoints";
            Tree.Dock = System.Windows.Forms.DockStyle.Fill;
            Tree.Location = new System.Drawing.Point(3, 16);
            Tree.Name = "Tree";
            Tree.Size = new System.Drawing.Size(244, 463);
            Tree.TabIndex = 0;

            splitter.BackColor = System.Drawing.SystemColors.Window;
            splitter.Location = new System.Drawing.Point(250, 0);
            splitter.Margin = new System.Windows.Forms.Padding(4);
            splitter.Name = "splitter";
            splitter.Size = new System.Drawing.Size(3, 482);
            splitter.TabIndex = 5;
            splitter.TabStop = false;

            panelRight.BackColor = System.Drawing.SystemColors.Window;
            panelRight.Controls.Add(InfoControl);
            panelRight.Dock = System.Windows.Forms.DockStyle.Fill;
            panelRight.Location = new System.Drawing.Point(253, 0);
            panelRight.Margin = new System.Windows.Forms.Padding(4);
            panelRight.Name = "panelRight";
            panelRight.Size = new System.Drawing.Size(497, 482);
            panelRight.TabIndex = 6;
            InfoControl.AllowSkinning = true;
            InfoControl.ApplyControlFormatting = false;
            InfoControl.AutoScroll = true;
            InfoControl.Dock = System.Windows.Forms.DockStyle.Fill;
            InfoControl.Location = new System.Drawing.Point(0, 0);
            InfoControl.Name = "InfoControl";
            InfoControl.Size = new System.Drawing.Size(497, 482);
            InfoControl.TabIndex = 0;

            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(panelRight);
            Controls.Add(splitter);
            Controls.Add(panelTree);
            Name = "CrudGenerationControl";
            Size = new System.Drawing.Size(750, 482);
            panelTree.ResumeLayout(false);
            groupBox1.ResumeLayout(false);
            panelRight.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panelTree;
        private System.Windows.Forms.Splitter splitter;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel panelRight;
        private CrudGenerationTree Tree;
        private CrudInfoControl InfoControl;
    }
}
