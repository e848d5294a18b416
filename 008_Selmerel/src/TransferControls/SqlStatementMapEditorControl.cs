/*
 * Edits the SQL statement of a data-flow item in a text editor and writes user edits back to the
 * item. RefreshView loads the item's statement and the document's interpreter into the editor
 * while a flag is raised, so the DocumentModified handler ignores those changes. Only later edits
 * are stored, and they mark the item's layout for rebuilding. GetOutputLayout builds that layout
 * from the item with the designer context.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.WindowsControls;
using Selmerel.Transfer;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    public class SqlStatementMapEditorControl : BaseDataFlowItemEditorControl
    {
        public SqlStatementMapEditorControl()
        {
            InitializeComponent();
            // This must follow InitializeComponent, which sets UseWithoutRules to false.
            sqlEditor.UseWithoutRules = true;
            Size = new Size(590, 405);
            sqlEditor.DocumentModified += sqlEditor_DocumentModified;
        }

        protected override void RefreshView()
        {
            // Any DocumentModified raised while the editor is loaded is ignored, so a refresh does
            // not flag the layout for rebuilding.
            _ModifiedByRefresh = true;

            base.RefreshView();

            if (DocumentMetaObject != null)
                sqlEditor.Interpreter = DocumentMetaObject.Interpreter;

            sqlEditor.Text = CurrentInstance.SqlStatement;

            _ModifiedByRefresh = false;
        }

        protected void sqlEditor_DocumentModified(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.SqlStatement = sqlEditor.Text;
            CurrentInstance.NeedsRebuildingLayout = true;
        }

        /// <summary>
        /// This is null when Action is some other type, and every member that uses it assumes it is
        /// not.
        /// </summary>
        private DataflowItemDataSqlStatementMap2 CurrentInstance
        {
            get { return Action as DataflowItemDataSqlStatementMap2; }
        }

        internal BaseLayout GetOutputLayout()
        {
            return CurrentInstance.BuildLayout(DesignerContext);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelDbInfo = new System.Windows.Forms.Panel();
            this.textBoxSQLDescription = new System.Windows.Forms.Label();
            this.sqlEditor = new Selmerel.WindowsControls.SQLEditorWithRuleParams();
            this.labelDBInfoDetails = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.parameterSupportMarker1 = new Selmerel.TransferControls.ParameterSupportMarker();
            this.panelDbInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelDbInfo
            // 
            this.panelDbInfo.BackColor = System.Drawing.SystemColors.Window;
            this.panelDbInfo.Controls.Add(this.textBoxSQLDescription);
            this.panelDbInfo.Controls.Add(this.sqlEditor);
            this.panelDbInfo.Controls.Add(this.labelDBInfoDetails);
            this.panelDbInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDbInfo.Location = new System.Drawing.Point(0, 0);
            this.panelDbInfo.Name = "panelDbInfo";
            this.panelDbInfo.Size = new System.Drawing.Size(513, 477);
            this.panelDbInfo.TabIndex = 5;
            this.panelDbInfo.Resize += new System.EventHandler(this.panelDbInfo_Resize);
            // 
            // textBoxSQLDescription
            // 
            this.textBoxSQLDescription.AutoSize = true;
            this.textBoxSQLDescription.Location = new System.Drawing.Point(4, 5);
            this.textBoxSQLDescription.Name = "textBoxSQLDescription";
            this.textBoxSQLDescription.Size = new System.Drawing.Size(228, 13);
            this.textBoxSQLDescription.TabIndex = 20;
            this.textBoxSQLDescription.Text = "Write SQL statement or a stored procedure call";
            // 
            // sqlEditor
            // 
            this.sqlEditor.AllowSkinning = true;
            this.sqlEditor.ApplyControlFormatting = false;
            this.sqlEditor.AutoScroll = true;
            this.sqlEditor.BackColor = System.Drawing.SystemColors.Window;
            this.sqlEditor.IsModified = false;
            this.sqlEditor.Location = new System.Drawing.Point(0, 21);
            this.sqlEditor.Multiline = true;
            this.sqlEditor.Name = "sqlEditor";
            this.sqlEditor.ParentOnly = false;
            this.sqlEditor.SelectionStart = 0;
            this.sqlEditor.ShowScrollBars = true;
            this.sqlEditor.Size = new System.Drawing.Size(513, 456);
            this.sqlEditor.TabIndex = 6;
            this.sqlEditor.UseWithoutRules = false;
            this.sqlEditor.Wordwrap = true;
            // 
            // labelDBInfoDetails
            // 
            this.labelDBInfoDetails.AutoEllipsis = true;
            this.labelDBInfoDetails.AutoSize = true;
            this.labelDBInfoDetails.BackColor = System.Drawing.SystemColors.Window;
            this.labelDBInfoDetails.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.labelDBInfoDetails.Location = new System.Drawing.Point(109, 5);
            this.labelDBInfoDetails.Name = "labelDBInfoDetails";
            this.labelDBInfoDetails.Size = new System.Drawing.Size(0, 13);
            this.labelDBInfoDetails.TabIndex = 19;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.SystemColors.Window;
            this.label5.Location = new System.Drawing.Point(4, 66);
            this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(157, 13);
            this.label5.TabIndex = 19;
            this.label5.Text = "Multiple Matches Found Option:";
            // 
            // parameterSupportMarker1
            // 
            this.parameterSupportMarker1.AllowSkinning = true;
            this.parameterSupportMarker1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.parameterSupportMarker1.ApplyControlFormatting = false;
            this.parameterSupportMarker1.AutoScroll = true;
            this.parameterSupportMarker1.Location = new System.Drawing.Point(226, 58);
            this.parameterSupportMarker1.Name = "parameterSupportMarker1";
            this.parameterSupportMarker1.Size = new System.Drawing.Size(14, 16);
            this.parameterSupportMarker1.TabIndex = 4;
            // 
            // SqlStatementMapEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.panelDbInfo);
            this.Name = "SqlStatementMapEditorControl";
            this.Size = new System.Drawing.Size(513, 477);
            this.panelDbInfo.ResumeLayout(false);
            this.panelDbInfo.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            textBoxSQLDescription.Text = Localizable.Controls.SqlStatementMapEditorControl_textBoxSQLDescription_Text;
            label5.Text = Localizable.Controls.SqlStatementMapEditorControl_label5_Text;
        }

        private void panelDbInfo_Resize(object sender, EventArgs e)
        {
            // This keeps 50 pixels off the height. For example, a 513x477 control gives a 513x427
            // editor.
            sqlEditor.Size = new Size(Size.Width, Size.Height - 50);
        }

        private Label labelDBInfoDetails;
        private Panel panelDbInfo;
        private ParameterSupportMarker parameterSupportMarker1;
        protected SQLEditorWithRuleParams sqlEditor;
        private Label textBoxSQLDescription;
        private Label label5;
    }
}
