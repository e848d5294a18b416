/*
 * Keeps a dockable tree view in step with the editor document the IDE has selected, and lets the
 * tree switch that document's page. When the selected document changes, handlers move from the old
 * window to the new one, the tree is rebuilt from the window's setting and pages, and the header
 * shows the window's text. Picking a page node sets the editor's page index, and a page change in
 * the editor selects the matching node. _SettingTree is raised around each programmatic tree
 * update so the tree's AfterSelect handler does not write back to the editor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.TransferControls;
using Infragistics.Win;


namespace Selmerel.QueryEditor
{
    public class TransferNavigation : TransferDockableWindowBase
    {
        /// <summary>
        /// True while this class is changing the tree itself, so AfterSelect ignores the selections
        /// it causes.
        /// </summary>
        private bool _SettingTree;


        public TransferNavigation()
        {
            InitializeComponent();
            treeViewTransferNavigation.AfterSelect += treeViewTransferNavigation_AfterSelect;
        }


        /// <summary>
        /// Only page nodes change the editor page; the page index is the node's position among
        /// TopNode's child nodes, so a page node's order there must match the editor's page order.
        /// </summary>
        void treeViewTransferNavigation_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (_SettingTree) return;
            if (treeViewTransferNavigation.SelectedNode is TransferNavigationTree.PageNode &&
                IdeManager.Instance.SelectedDocument is IEditorWindow)
            {
                (IdeManager.Instance.SelectedDocument as IEditorWindow).SelectedEditorPageIndex = 
                    treeViewTransferNavigation.TopNode.Nodes.IndexOf(treeViewTransferNavigation.SelectedNode);
            }
        }

        /// <summary>
        /// Detaches from the window losing selection so its page and text changes stop reaching
        /// this panel; the header is cleared only for transfer windows.
        /// </summary>
        protected override void OnSelectedDocumentChanging(DocumentWindowsEventArgs e)
        {
            _SettingTree = true;
            base.OnSelectedDocumentChanging(e);
            if (e.Window is IEditorWindow)
                (e.Window as IEditorWindow).SelectedEditorPageIndexChanged -= TransferNavigation_SelectedWizardPageIndexChanged;
            if (e.Window is ITransferWindow)
            {
                e.Window.TextChanged -= Window_TextChanged;
                navBarTransferNavigation.Text = string.Empty;
            }
            _SettingTree = false;
        }

        void Window_TextChanged(object sender, EventArgs e)
        {
            navBarTransferNavigation.Text = (sender as DocumentWindowBase).Text;
        }


        /// <summary>
        /// For a transfer window, RefreshView may first set the header to the setting's name, but
        /// the window's text then replaces it; any other window leaves an empty header.
        /// </summary>
        protected override void OnSelectedDocumentChanged(DocumentWindowsEventArgs e)
        {
            _SettingTree = true;
            base.OnSelectedDocumentChanged(e);
            RefreshView();
            if (e.Window is IEditorWindow)
                (e.Window as IEditorWindow).SelectedEditorPageIndexChanged += TransferNavigation_SelectedWizardPageIndexChanged;
            if (e.Window is ITransferWindow)
            {
                e.Window.TextChanged += Window_TextChanged;
                navBarTransferNavigation.Text = (e.Window as DocumentWindowBase).Text;
            }
            else
                navBarTransferNavigation.Text = string.Empty;
            _SettingTree = false;
        }

        /// <summary>
        /// Copies the editor's page index into the tree under the guard flag, so the AfterSelect
        /// this raises is ignored.
        /// </summary>
        private void TransferNavigation_SelectedWizardPageIndexChanged(object sender, EventArgs e)
        {
            _SettingTree = true;
            treeViewTransferNavigation.SelectedIndex = (sender as IEditorWindow).SelectedEditorPageIndex;
            _SettingTree = false;
        }

        /// <summary>
        /// A changed setting can change the tree's contents, so the tree is rebuilt.
        /// </summary>
        protected override void OnSettingChanged()
        {
            base.OnSettingChanged();
            RefreshView();
        }

        /// <summary>
        /// The tree is filled only when the selected document is both an editor and a transfer
        /// window; otherwise it is refreshed with nulls.
        /// </summary>
        private void RefreshView()
        {
            if (IdeManager.Instance.SelectedDocument is IEditorWindow && IdeManager.Instance.SelectedDocument is ITransferWindow)
            {
                var document = IdeManager.Instance.SelectedDocument as IEditorWindow;
                treeViewTransferNavigation.RefreshView((document as ITransferWindow).Setting, document.EditorPages);
                if ((document as ITransferWindow).Setting != null)
                    navBarTransferNavigation.Text = ((document as ITransferWindow).Setting as PersistableBase).Name;
            }
            else 
                treeViewTransferNavigation.RefreshView(null, null);
        }

        /// <summary>
        /// The localized separator replaces the "." set by the designer.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            treeViewTransferNavigation.PathSeparator = Localizable.Controls.TransferNavigation_treeViewTransferNavigation_PathSeparator;
        }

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
            this.navBarTransferNavigation = new SelmerelNavigationBarPanel();
            this.panelBody = new System.Windows.Forms.Panel();
            this.treeViewTransferNavigation = new TransferNavigationTree();
            ((System.ComponentModel.ISupportInitialize)(this.navBarTransferNavigation)).BeginInit();
            this.navBarTransferNavigation.SuspendLayout();
            this.panelBody.SuspendLayout();
            this.SuspendLayout();
            // 
            // navBarTransferNavigation
            // 
            this.navBarTransferNavigation.BackColor = System.Drawing.SystemColors.Window;
            this.navBarTransferNavigation.Controls.Add(this.panelBody);
            this.navBarTransferNavigation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navBarTransferNavigation.Location = new System.Drawing.Point(0, 0);
            this.navBarTransferNavigation.Name = "navBarTransferNavigation";
            this.navBarTransferNavigation.Size = new System.Drawing.Size(312, 604);
            this.navBarTransferNavigation.Style = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.Explorer;
            this.navBarTransferNavigation.TabIndex = 1;
            // 
            // panelBody
            // 
            this.panelBody.AutoScroll = true;
            this.panelBody.BackColor = System.Drawing.SystemColors.Window;
            this.panelBody.Controls.Add(this.treeViewTransferNavigation);
            this.panelBody.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBody.Location = new System.Drawing.Point(0, 18);
            this.panelBody.Name = "panelBody";
            this.panelBody.Size = new System.Drawing.Size(312, 586);
            this.panelBody.TabIndex = 1;
            // 
            // treeViewTransferNavigation
            // 
            this.treeViewTransferNavigation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewTransferNavigation.HideSelection = false;
            this.treeViewTransferNavigation.ImageIndex = 0;
            this.treeViewTransferNavigation.Location = new System.Drawing.Point(0, 0);
            this.treeViewTransferNavigation.Name = "treeViewTransferNavigation";
            this.treeViewTransferNavigation.PathSeparator = ".";
            this.treeViewTransferNavigation.SelectedImageIndex = 0;
            this.treeViewTransferNavigation.ShowNodeToolTips = true;
            this.treeViewTransferNavigation.Size = new System.Drawing.Size(312, 586);
            this.treeViewTransferNavigation.TabIndex = 0;
            // 
            // TransferNavigation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.navBarTransferNavigation);
            this.Name = "TransferNavigation";
            this.Size = new System.Drawing.Size(312, 604);
            ((System.ComponentModel.ISupportInitialize)(this.navBarTransferNavigation)).EndInit();
            this.navBarTransferNavigation.ResumeLayout(false);
            this.panelBody.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private SelmerelNavigationBarPanel navBarTransferNavigation;
        private Panel panelBody;
        private TransferNavigationTree treeViewTransferNavigation;
    }
}
