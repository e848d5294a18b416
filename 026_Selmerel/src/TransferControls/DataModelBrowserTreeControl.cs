/*
 * A Windows Forms user control that places a model browser tree, filling the remaining space,
 * beneath a toolbar docked at the top. It passes the current data model document straight through
 * to the tree and, when an entity node is double-clicked, runs a view-in-document action with the
 * tree as its context.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.IDE;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    public class DataModelBrowserTreeControl : BaseControl
    {
        private ModelBrowserBaseTree _dataModelBrowserTree;
        private SelmerelToolbar toolbarDatamodelBrowser;

        /// <summary>
        /// Holds no state of its own; getting or setting reads and writes the tree's document.
        /// </summary>
        public DataModelDocumentBase CurrentDataModelDocument
        {
            get { return _dataModelBrowserTree.CurrentDataModelDocument; }
            set { _dataModelBrowserTree.CurrentDataModelDocument = value; }
        }

        public ModelBrowserBaseTree Tree => _dataModelBrowserTree;

        public DataModelBrowserTreeControl()
        {
            InitializeComponent();
            BuildToolbar();
            // Subscribed after InitializeComponent, which creates the tree; attaching earlier
            // would dereference a null field.
            this._dataModelBrowserTree.DoubleClick += new System.EventHandler(this.DataModelBrowserTreeDoubleClick);
        }

        private async void DataModelBrowserTreeDoubleClick(object sender, EventArgs e)
        {
            // Other node types, or no selection at all, leave the double-click with no effect.
            if (_dataModelBrowserTree.SelectedNode is EntityNode dataEntityNode)
            {
                var action = new DataModelBrowserViewInDocument { ContextControl = this._dataModelBrowserTree};
                // The action's own flag decides whether it is awaited or run synchronously.
                if (action.IsAsync)
                    await action.RunPopupCommandAsync();
                else
                    action.RunPopupCommand();
            }
        }

        private void BuildToolbar()
        {
        }

        #region Component designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this._dataModelBrowserTree = new ModelBrowserBaseTree();
            this.toolbarDatamodelBrowser = new SelmerelToolbar();
            this.SuspendLayout();
            // 
            // _dataModelBrowserTree
            // 
            this._dataModelBrowserTree.BackColor = System.Drawing.SystemColors.Window;
            this._dataModelBrowserTree.CurrentDataModelDocument = null;
            this._dataModelBrowserTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this._dataModelBrowserTree.HideSelection = false;
            this._dataModelBrowserTree.Location = new System.Drawing.Point(0, 23);
            this._dataModelBrowserTree.Name = "_dataModelBrowserTree";
            this._dataModelBrowserTree.NodesGroupBy = ModelBrowserBaseTree.GroupBy.Alphabetical;
            this._dataModelBrowserTree.PathSeparator = ".";
            this._dataModelBrowserTree.Size = new System.Drawing.Size(312, 459);
            this._dataModelBrowserTree.TabIndex = 4;
            // 
            // toolbarDatamodelBrowser
            // 
            this.toolbarDatamodelBrowser.BackColor = System.Drawing.SystemColors.Window;
            this.toolbarDatamodelBrowser.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolbarDatamodelBrowser.Location = new System.Drawing.Point(0, 0);
            this.toolbarDatamodelBrowser.Name = "toolbarDatamodelBrowser";
            this.toolbarDatamodelBrowser.Size = new System.Drawing.Size(312, 23);
            this.toolbarDatamodelBrowser.TabIndex = 3;
            this.toolbarDatamodelBrowser.Text = "selmerelToolbar1";
            // 
            // DataModelBrowserTreeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._dataModelBrowserTree);
            this.Controls.Add(this.toolbarDatamodelBrowser);
            this.Name = "DataModelBrowserTreeControl";
            this.Size = new System.Drawing.Size(312, 482);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
