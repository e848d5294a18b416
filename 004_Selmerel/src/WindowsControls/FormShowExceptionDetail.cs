/*
 * Shows an exception or an ErrorInfo chain in a modal dialog: a tree of causes on the left and a
 * read-only details pane on the right. The Exception and ErrorInfo setters each rebuild the tree
 * under one reused root node. Selecting a node puts that node's Tag into the details pane, and the
 * root node holds the top-level message string. The static Show methods create the form, set the
 * data, and block in ShowDialog until the user closes it. The copy icon formats the deep details
 * and writes them to the clipboard on a separate STA thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public class FormShowExceptionDetail : BaseForm
    {
        /// <summary>
        /// Root of the ErrorInfo chain. Setting it to null leaves the tree as it was.
        /// </summary>
        private ErrorInfo _ErrorInfo;

        private Exception _Exception;
        private System.ComponentModel.IContainer components;
        protected BitmapButton bitmapButtonOK;
        private Label labelDetails;
        private Label labelTreeView;
        private Panel panelBody;
        private Panel panelButton;
        private Panel panelButtons;
        private PictureBox pictureBoxCopyToClipBoard;
        private PictureBox pictureBoxSendEmail;
        private RichTextBox richTextBoxDetails;
        private ToolTip toolTipCopy;
        private ToolTip toolTipSendEmail;
        private TreeView treeViewException;
        /// <summary>
        /// Created in AddDelegates and reused on every rebuild. Its Tag carries the top-level
        /// message shown when it is selected.
        /// </summary>
        private TreeNode treeAllMessagesNode;

        [System.ComponentModel.Browsable(false)]
        public Exception Exception
        {
            get => _Exception;
            set
            {
                // Makes the send-email icon visible before rebuilding the tree from the exception.
                pictureBoxSendEmail.Visible = true;
                _Exception = value;
                RefreshView();
            }
        }

        public ErrorInfo ErrorInfo
        {
            get { return _ErrorInfo; }
            set
            {
                _ErrorInfo = value;

                // The icon and the rebuild happen only for a non-null value.
                if (_ErrorInfo != null)
                {
                    pictureBoxSendEmail.Visible = true;
                    RefreshViewWithErrorInfo();
                }
            }
        }

        public FormShowExceptionDetail()
        {
            InitializeComponent();
            AddDelegates();
        }

        private void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Builds a single nested chain: each InnerErrorInfo goes under the previous node. For A
        /// whose inner is B, whose inner is C, the tree is root &gt; A &gt; B &gt; C.
        /// </summary>
        private void RefreshViewWithErrorInfo()
        {
            treeViewException.Nodes.Clear();
            treeViewException.Nodes.Add(treeAllMessagesNode);

            // In the designer, or with no data, only the empty root node remains.
            if (DesignMode || _ErrorInfo == null)
            {
                return;
            }

            var errorInfo = _ErrorInfo;
            treeAllMessagesNode.Tag = errorInfo.Message;
            TreeNode lastNode = null;

            TreeNode curNode = null;

            // BeginUpdate and EndUpdate stop repainting while the nodes are added.
            treeViewException.BeginUpdate();
            while (errorInfo != null)
            {
                curNode           = new TreeNode(errorInfo.ExceptionClassName);
                curNode.Tag       = errorInfo;
                if (lastNode != null)
                {
                    lastNode.Nodes.Add(curNode);
                }
                else
                {
                    treeAllMessagesNode.Nodes.Add(curNode);
                }

                lastNode = curNode;
                errorInfo = errorInfo.InnerErrorInfo;
            }

            treeViewException.EndUpdate();

            treeViewException.ExpandAll();
            // Selecting the root raises AfterSelect, so the details pane starts with the top-level
            // message.
            treeViewException.SelectedNode = treeAllMessagesNode;
        }

        private void AddDelegates()
        {
            toolTipCopy.SetToolTip(pictureBoxCopyToClipBoard, Localizable.Strings.CopyToClipboard);
            toolTipSendEmail.SetToolTip(pictureBoxSendEmail, Localizable.Strings.SendEmail);
            treeViewException.AfterSelect += treeViewException_AfterSelect;
            // Keeps the selected node highlighted when focus moves to the details pane.
            treeViewException.HideSelection = false;
            treeAllMessagesNode = new TreeNode(Localizable.Strings.AllMessages);
        }

        /// <summary>
        /// The node's Tag type picks the text: an Exception or ErrorInfo gives its GetDetails
        /// output, and a string is shown as is. A node with any other Tag leaves the pane
        /// unchanged.
        /// </summary>
        private void treeViewException_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Tag is Exception)
            {
                var ex = (Exception)e.Node.Tag;
                richTextBoxDetails.Text = ex.GetDetails();
            }

            if (e.Node.Tag is ErrorInfo)
            {
                var ex = (ErrorInfo)e.Node.Tag;
                richTextBoxDetails.Text = ex.GetDetails();
            }

            if (e.Node.Tag is string)
            {
                richTextBoxDetails.Text = (string)e.Node.Tag;
            }
        }

        private void RefreshView()
        {
            treeViewException.Nodes.Clear();
            treeViewException.Nodes.Add(treeAllMessagesNode);

            if (DesignMode || _Exception == null)
            {
                return;
            }

            treeAllMessagesNode.Tag = _Exception.Message;
            treeViewException.BeginUpdate();
            // An AggregateException is not shown itself. Each of its inner exceptions becomes its
            // own top-level branch, so two inner exceptions give two children under the root.
            foreach (Exception ext in GetExceptionsList(_Exception))
            {
                AddExceptionNode(ext, treeAllMessagesNode);
            }

            treeViewException.EndUpdate();

            treeViewException.ExpandAll();
            treeViewException.SelectedNode = treeAllMessagesNode;
        }

        private List<Exception> GetExceptionsList(Exception ex)
        {
            var list = new List<Exception>();

            if (ex is AggregateException)
            {
                list.AddRange(((AggregateException)ex).InnerExceptions);
            }
            else
            {
                list.Add(ex);
            }

            return list;
        }

        /// <summary>
        /// Recurses down InnerException, so each cause is nested under the exception that wraps it.
        /// Nodes are labelled with the full type name.
        /// </summary>
        private TreeNode AddExceptionNode(Exception ex, TreeNode root)
        {
            TreeNode newNode;
            newNode           = new TreeNode(ex.GetType().FullName);
            newNode.Tag       = ex;

            if (ex.InnerException != null)
            {
                AddExceptionNode(ex.InnerException, newNode);
            }

            root.Nodes.Add(newNode);

            return newNode;
        }

        public static void ShowExceptionDetail(Exception ex)
        {
            ShowExceptionDetail(null, ex);
        }

        public static void ShowExceptionDetail(IWin32Window owner, Exception ex)
        {
            FormShowExceptionDetail form = new FormShowExceptionDetail();
            form.StartPosition = FormStartPosition.CenterParent;
            form.Exception     = ex;
            // Runs after the Exception setter, so for a CPException with ErrorInfo the ErrorInfo
            // rebuild runs second and the root's Tag ends as the ErrorInfo message. For other
            // exceptions null is assigned, and nothing changes.
            form.ErrorInfo     = (ex as CPException)?.ErrorInfo;

            if (owner != null)
            {
                // ShowDialog blocks until the form is closed. Without an owner the dialog has no
                // parent form.
                form.ShowDialog(owner);
            }
            else
            {
                form.ShowDialog();
            }
        }

        public static void ShowErrorInfo(ErrorInfo errorInfo)
        {
            ShowErrorInfo(null, errorInfo);
        }

        public static void ShowErrorInfo(IWin32Window owner, ErrorInfo errorInfo)
        {
            FormShowExceptionDetail form = new FormShowExceptionDetail();
            form.StartPosition = FormStartPosition.CenterParent;
            form.ErrorInfo = errorInfo;

            if (owner == null)
            {
                form.ShowDialog();
            }
            else
            {
                form.ShowDialog(owner);
            }
        }

        private void pictureBoxCopyToClipBoard_Click(object sender, EventArgs e)
        {
            // The exception takes priority: the ErrorInfo is copied only when no exception was
            // set.
            if (_Exception != null)
            {
                CopytoClipBoard(_Exception);
            }
            else if (_ErrorInfo != null)
            {
                CopytoClipBoard(_ErrorInfo);
            }
        }

        private void pictureBoxSendEmail_Click(object sender, EventArgs e)
        {
            SendEMail();
        }

        private void SendEMail()
        {
            try
            {
                (new Core.Support.Support()).EmailToSelmerel(_ErrorInfo);
            }
            catch (CPException ecp)
            {
                // Only CPException is caught and reported. Other exceptions pass to the caller.
                InfoBox.ShowError(ecp);
            }
        }

        private bool CheckIfUserWishesToSeeDialog()
        {
            // Returns true (show the dialog) when no default is stored. Otherwise the stored value
            // is converted to bool. FormShowSendEmailInfo writes this key as "True" or "False".
            return JaldaLinContext.UserContext.IndexOfDefault("ShowSendEmailInfoDialog") < 0 ||
                   (bool)Convert.ChangeType(JaldaLinContext.UserContext["ShowSendEmailInfoDialog"].Value, typeof(bool));
        }

        public static void CopytoClipBoard(Exception ex)
        {
            var exceptionMessage = ex.GetDetailsDeep();

            CopytoClipBoard(exceptionMessage);
        }

        public static void CopytoClipBoard(string message)
        {
            // The Clipboard calls need an STA thread, so the work runs on a new thread set to STA.
            // Join makes the caller wait until the copy and its message box finish.
            Thread th = new Thread(new ThreadStart(() => {
                try
                {
                    Clipboard.Clear();
                    Clipboard.SetData(DataFormats.Text, message);
                    InfoBox.Show(Localizable.Messages.TextCopiedSuccessfully.Text);
                }
                catch (Exception e)
                {
                    InfoBox.ShowError(e);
                }
            }));
            th.SetApartmentState(ApartmentState.STA);
            th.Start();
            th.Join();
        }

        public static void CopytoClipBoard(ErrorInfo errorInfo)
        {
            var exceptionMessage = errorInfo.GetDetailDeep();

            CopytoClipBoard(exceptionMessage);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            bitmapButtonOK.Text = Localizable.Controls.FormShowExceptionDetail_bitmapButtonOK_Text;
            labelDetails.Text = Localizable.Controls.FormShowExceptionDetail_labelDetails_Text;
            labelTreeView.Text = Localizable.Controls.FormShowExceptionDetail_labelTreeView_Text;
            Text = Localizable.Controls.FormShowExceptionDetail_Text;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region [Windows Form Designer generated code]

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormShowExceptionDetail));
            bitmapButtonOK = new BitmapButton();
            treeViewException = new TreeView();
            panelBody = new Panel();
            labelDetails = new Label();
            panelButton = new Panel();
            richTextBoxDetails = new RichTextBox();
            panelButtons = new Panel();
            pictureBoxSendEmail = new PictureBox();
            pictureBoxCopyToClipBoard = new PictureBox();
            labelTreeView = new Label();
            toolTipCopy = new ToolTip(components);
            toolTipSendEmail = new ToolTip(components);
            panelBody.SuspendLayout();
            panelButton.SuspendLayout();
            panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBoxSendEmail).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxCopyToClipBoard).BeginInit();
            SuspendLayout();
            // 
            // bitmapButtonOK
            // 
            bitmapButtonOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            bitmapButtonOK.BackColor = SystemColors.Window;
            bitmapButtonOK.DialogResult = DialogResult.OK;
            bitmapButtonOK.DisabledImage = null;
            bitmapButtonOK.Image = null;
            bitmapButtonOK.Location = new Point(576, 4);
            bitmapButtonOK.Name = "bitmapButtonOK";
            bitmapButtonOK.Size = new Size(75, 23);
            bitmapButtonOK.TabIndex = 2;
            bitmapButtonOK.Text = "OK";
            bitmapButtonOK.TextImageRelation = TextImageRelation.ImageBeforeText;
            bitmapButtonOK.UseVisualStyleBackColor = false;
            bitmapButtonOK.Click += bitmapButtonOK_Click;
            // 
            // treeViewException
            // 
            treeViewException.BackColor = SystemColors.Window;
            treeViewException.Dock = DockStyle.Left;
            treeViewException.Location = new Point(0, 0);
            treeViewException.Name = "treeViewException";
            treeViewException.Size = new Size(227, 296);
            treeViewException.TabIndex = 1;
            // 
            // panelBody
            // 
            panelBody.BackColor = SystemColors.Window;
            panelBody.Controls.Add(labelDetails);
            panelBody.Controls.Add(panelButton);
            panelBody.Controls.Add(panelButtons);
            panelBody.Controls.Add(labelTreeView);
            panelBody.Dock = DockStyle.Fill;
            panelBody.Location = new Point(0, 0);
            panelBody.Name = "panelBody";
            panelBody.Padding = new Padding(5, 25, 5, 5);
            panelBody.Size = new Size(673, 355);
            panelBody.TabIndex = 4;
            // 
            // labelDetails
            // 
            labelDetails.AutoSize = true;
            labelDetails.BackColor = SystemColors.Window;
            labelDetails.Location = new Point(257, 6);
            labelDetails.Name = "labelDetails";
            labelDetails.Size = new Size(45, 13);
            labelDetails.TabIndex = 4;
            labelDetails.Text = "&Details :";
            // 
            // panelButton
            // 
            panelButton.BackColor = SystemColors.Window;
            panelButton.Controls.Add(richTextBoxDetails);
            panelButton.Controls.Add(treeViewException);
            panelButton.Dock = DockStyle.Fill;
            panelButton.Location = new Point(5, 25);
            panelButton.Name = "panelButton";
            panelButton.Size = new Size(663, 296);
            panelButton.TabIndex = 3;
            // 
            // richTextBoxDetails
            // 
            richTextBoxDetails.BackColor = SystemColors.Window;
            richTextBoxDetails.Dock = DockStyle.Fill;
            richTextBoxDetails.Location = new Point(227, 0);
            richTextBoxDetails.Name = "richTextBoxDetails";
            richTextBoxDetails.ReadOnly = true;
            richTextBoxDetails.ScrollBars = RichTextBoxScrollBars.Vertical;
            richTextBoxDetails.Size = new Size(436, 296);
            richTextBoxDetails.TabIndex = 0;
            richTextBoxDetails.Text = "";
            // 
            // panelButtons
            // 
            panelButtons.BackColor = SystemColors.Window;
            panelButtons.Controls.Add(pictureBoxSendEmail);
            panelButtons.Controls.Add(pictureBoxCopyToClipBoard);
            panelButtons.Controls.Add(bitmapButtonOK);
            panelButtons.Dock = DockStyle.Bottom;
            panelButtons.Location = new Point(5, 321);
            panelButtons.Name = "panelButtons";
            panelButtons.Size = new Size(663, 29);
            panelButtons.TabIndex = 2;
            // 
            // pictureBoxSendEmail
            // 
            pictureBoxSendEmail.Anchor = AnchorStyles.Bottom;
            pictureBoxSendEmail.BackColor = SystemColors.Window;
            pictureBoxSendEmail.Image = (Image)resources.GetObject("pictureBoxSendEmail.Image");
            pictureBoxSendEmail.Location = new Point(324, 4);
            pictureBoxSendEmail.Name = "pictureBoxSendEmail";
            pictureBoxSendEmail.Size = new Size(24, 23);
            pictureBoxSendEmail.TabIndex = 7;
            pictureBoxSendEmail.TabStop = false;
            pictureBoxSendEmail.Visible = false;
            pictureBoxSendEmail.Click += pictureBoxSendEmail_Click;
            // 
            // pictureBoxCopyToClipBoard
            // 
            pictureBoxCopyToClipBoard.Anchor = AnchorStyles.Bottom;
            pictureBoxCopyToClipBoard.BackColor = SystemColors.Window;
            pictureBoxCopyToClipBoard.Image = (Image)resources.GetObject("pictureBoxCopyToClipBoard.Image");
            pictureBoxCopyToClipBoard.Location = new Point(294, 4);
            pictureBoxCopyToClipBoard.Name = "pictureBoxCopyToClipBoard";
            pictureBoxCopyToClipBoard.Size = new Size(24, 23);
            pictureBoxCopyToClipBoard.TabIndex = 6;
            pictureBoxCopyToClipBoard.TabStop = false;
            pictureBoxCopyToClipBoard.Click += pictureBoxCopyToClipBoard_Click;
            // 
            // labelTreeView
            // 
            labelTreeView.AutoSize = true;
            labelTreeView.BackColor = SystemColors.Window;
            labelTreeView.Location = new Point(5, 6);
            labelTreeView.Name = "labelTreeView";
            labelTreeView.Size = new Size(50, 13);
            labelTreeView.TabIndex = 0;
            labelTreeView.Text = "Message";
            // 
            // toolTipCopy
            // 
            toolTipCopy.ShowAlways = true;
            // 
            // FormShowExceptionDetail
            // 
            AcceptButton = bitmapButtonOK;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(673, 355);
            Controls.Add(panelBody);
            helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
            Margin = new Padding(4);
            MinimumSize = new Size(676, 359);
            Name = "FormShowExceptionDetail";
            helpProvider.SetShowHelp(this, true);
            StartPosition = FormStartPosition.CenterParent;
            Text = "Advanced Information";
            panelBody.ResumeLayout(false);
            panelBody.PerformLayout();
            panelButton.ResumeLayout(false);
            panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)pictureBoxSendEmail).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxCopyToClipBoard).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
