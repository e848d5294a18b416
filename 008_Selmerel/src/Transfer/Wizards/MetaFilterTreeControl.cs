/*
 * A user control that shows a meta object tree above a checkbox, and shows either the whole tree
 * or only the nodes the current transform modifies. Setting RawMeta or toggling the checkbox
 * rebuilds the inner ObjectTreeFilter, and its selection changes are passed on through
 * OnSelectedChanged. Transform must be assigned before a non-null RawMeta, because BuildTree reads
 * Transform.Transforms.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.Transfer.Wizards
{
    public class MetaFilterTreeControl : BaseUserControl
    {
        public IMetaObject RawMeta
        {
            get => _rawMeta;
            set
            {
                // A null value is ignored, so the previous tree stays and the property cannot be
                // cleared.
                if (value is null) return;
                _rawMeta = value;
                BuildTree();
            }
        }

        public ActionMetaTransform Transform { get; set; }
        private IMetaObject _rawMeta;

        private IContainer components;
        private ObjectTreeFilter objectTreeFilter1;
        private Panel panel1;
        private CheckBox checkBoxModified;

        public event Action OnSelectedChanged;

        public TreeNode SelectedNode => objectTreeFilter1.SelectedNode;

        public MetaFilterTreeControl()
        {
            InitializeComponent();
            objectTreeFilter1.OnSelectedChanged += ObjectTreeFilter1_OnSelectedChanged;
            checkBoxModified.CheckedChanged += CheckBoxModified_CheckedChanged;
        }

        public void SelectPath(string path)
        {
            objectTreeFilter1.SelectPath(path);
        }

        private void CheckBoxModified_CheckedChanged(object sender, EventArgs e)
        {
            // The path is read before BuildTree replaces the nodes, then reselected in the rebuilt
            // tree.
            var selectedPath = objectTreeFilter1.SelectedPath;
            BuildTree();
            objectTreeFilter1.SelectPath(selectedPath);
            // Raised after reselection, so listeners read SelectedNode from the rebuilt tree.
            OnSelectedChanged?.Invoke();

            if (checkBoxModified.Checked)
            {
                objectTreeFilter1.ExpandAll();
            }
        }

        private void ObjectTreeFilter1_OnSelectedChanged()
        {
            OnSelectedChanged?.Invoke();
        }

        public void BuildTree()
        {
            if (RawMeta is null) return;

            // When checked, MetaObjectTransformer reduces RawMeta to its modified nodes; otherwise
            // RawMeta is shown as is.
            var tree = checkBoxModified.Checked
                ? new MetaObjectTransformer(Transform).GetModifiedNodes(RawMeta)
                : RawMeta;

            objectTreeFilter1.BuildTree(tree, Transform.Transforms);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            // Reapplies the same text InitializeComponent sets, each time base localization runs.
            checkBoxModified.Text = Localizable.Controls.ShowModifiedNodesOnly;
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
            objectTreeFilter1 = new ObjectTreeFilter();
            panel1 = new Panel();
            checkBoxModified = new CheckBox();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // objectTreeFilter1
            // 
            objectTreeFilter1.BackColor = SystemColors.Window;
            objectTreeFilter1.Dock = DockStyle.Fill;
            objectTreeFilter1.DrawMode = TreeViewDrawMode.OwnerDrawText;
            objectTreeFilter1.HideSelection = false;
            objectTreeFilter1.Location = new Point(0, 32);
            objectTreeFilter1.Margin = new Padding(4, 4, 4, 4);
            objectTreeFilter1.MultiSelect = false;
            objectTreeFilter1.Name = "objectTreeFilter1";
            objectTreeFilter1.NodeOrder = default(NodeOrder);
            objectTreeFilter1.PathSeparator = ".";
            objectTreeFilter1.SelectionBackColor = SystemColors.Highlight;
            objectTreeFilter1.ShowChildNodes = true;
            objectTreeFilter1.ShowDataTypes = true;
            objectTreeFilter1.ShowElementNode = true;
            objectTreeFilter1.Size = new Size(375, 415);
            objectTreeFilter1.TabIndex = 1;
            objectTreeFilter1.Transforms = null;
            // 
            // panel1
            // 
            panel1.BackColor = SystemColors.Window;
            panel1.Controls.Add(checkBoxModified);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(0, 0);
            panel1.Margin = new Padding(4, 4, 4, 4);
            panel1.Name = "panel1";
            panel1.Size = new Size(375, 32);
            panel1.TabIndex = 2;
            // 
            // checkBoxModified
            // 
            checkBoxModified.AutoEllipsis = true;
            checkBoxModified.BackColor = SystemColors.Window;
            checkBoxModified.Location = new Point(4, 6);
            checkBoxModified.Margin = new Padding(4, 4, 4, 4);
            checkBoxModified.Name = "checkBoxModified";
            checkBoxModified.Size = new Size(353, 21);
            checkBoxModified.TabIndex = 0;
            checkBoxModified.Text = Localizable.Controls.ShowModifiedNodesOnly;
            checkBoxModified.UseVisualStyleBackColor = false;
            // 
            // MetaFilterTreeControl
            // 
            AutoScaleDimensions = new SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(objectTreeFilter1);
            Controls.Add(panel1);
            Margin = new Padding(4, 4, 4, 4);
            Name = "MetaFilterTreeControl";
            Size = new Size(375, 447);
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
