/*
 * Edits the SQL text of a run-SQL-statement workflow item inside the RunSqlControl base panel. A
 * syntax-highlighting SqlEditor is kept in step with Action.SqlCommandText in both directions.
 * Every TextChanged copies the editor text into the action, and RefreshView loads the action's
 * text into the editor unless _Suspended is set. LocalizeStrings swaps the designer caption and
 * batch terminator for localized values.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{

    public class RunSqlStatementControl : RunSqlControl
    {
        private System.ComponentModel.IContainer components;
        private GroupBox groupBoxSqlStatement;
        protected SqlEditor sqlEditorSqlStatement;
        /// <summary>
        /// Marker docked at the right edge of the group box beside the editor, created in
        /// InitializeComponent.
        /// </summary>
        private ParameterSupportMarker parameterSupportMarker1;

        public RunSqlStatementControl()
        {
            InitializeComponent();

            this.sqlEditorSqlStatement.TextChanged += new EventHandler(sqlEditorSqlStatement_TextChanged);
        }

        /// <summary>
        /// Gets or sets the action.
        /// </summary>
        /// <value>The action.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WorkflowItemDataRunSqlStatement Action
        {
            // Yields null when the base action is not a WorkflowItemDataRunSqlStatement, since the
            // cast uses as.
            get { return base.Action as WorkflowItemDataRunSqlStatement; }
            set { base.Action = value; }
        }
		
	    /// <summary>
        /// Handles the TextChanged event of the sqlEditorSqlStatement control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		void sqlEditorSqlStatement_TextChanged(object sender, EventArgs e)
        {
            // Copies the full editor text on each change rather than only the edited part.
            Action.SqlCommandText = sqlEditorSqlStatement.Text;
        }

        /// <summary>
        /// Refreshes the view.
        /// </summary>
        protected override void RefreshView()
        {
            base.RefreshView();

            if (_Suspended) return;

            try
            {
                // Reached only when not suspended; the finally below clears _Suspended even if
                // reading the action throws.
                sqlEditorSqlStatement.Text = Action.SqlCommandText;                
            }
            finally
            {
                _Suspended = false;
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            this.groupBoxSqlStatement.Text = Localizable.Controls.RunSqlStatementControl_groupBoxSqlStatement_Text;
            // Replaces the designer's ";" batch terminator with a localized token, after the base
            // strings are set.
            this.sqlEditorSqlStatement.BatchTerminatorToken = Localizable.Controls.RunSqlStatementControl_sqlEditorSqlStatement_BatchTerminatorToken;
            
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><b>true</b> to release both managed and unmanaged resources; <b>false</b> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes components only on an explicit dispose; base disposal follows in both
            // cases.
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
            this.groupBoxSqlStatement = new System.Windows.Forms.GroupBox();
            this.sqlEditorSqlStatement = new Selmerel.WindowsControls.SqlEditor();
            this.parameterSupportMarker1 = new ParameterSupportMarker();
            this.panel1.SuspendLayout();
            this.groupBoxSqlStatement.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBoxSqlStatement);
            this.panel1.Size = new System.Drawing.Size(453, 261);
            this.panel1.Controls.SetChildIndex(this.groupBoxSqlStatement, 0);
            // 
            // groupBoxSqlStatement
            // 
            this.groupBoxSqlStatement.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxSqlStatement.Controls.Add(this.sqlEditorSqlStatement);
            this.groupBoxSqlStatement.Controls.Add(this.parameterSupportMarker1);
            this.groupBoxSqlStatement.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxSqlStatement.Location = new System.Drawing.Point(0, 56);
            this.groupBoxSqlStatement.Name = "groupBoxSqlStatement";
            this.groupBoxSqlStatement.Size = new System.Drawing.Size(453, 205);
            this.groupBoxSqlStatement.TabIndex = 18;
            this.groupBoxSqlStatement.TabStop = false;
            this.groupBoxSqlStatement.Text = "SQL Statement";
            // 
            // sqlEditorSqlStatement
            // 
            this.sqlEditorSqlStatement.AllowSkinning = true;
            this.sqlEditorSqlStatement.AutoScroll = true;
            this.sqlEditorSqlStatement.AutoSize = true;
            this.sqlEditorSqlStatement.BackColor = System.Drawing.SystemColors.Window;
            this.sqlEditorSqlStatement.BatchTerminatorToken = ";";
            this.sqlEditorSqlStatement.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sqlEditorSqlStatement.Encoding = null;
            this.sqlEditorSqlStatement.FilePath = null;
            this.sqlEditorSqlStatement.FileTypes = Selmerel.Core.FileTypes.None;
            this.sqlEditorSqlStatement.IsDirty = false;
            this.sqlEditorSqlStatement.LineLength = 0;
            this.sqlEditorSqlStatement.Location = new System.Drawing.Point(3, 16);
            this.sqlEditorSqlStatement.Name = "sqlEditorSqlStatement";
            this.sqlEditorSqlStatement.ReadOnly = false;
            this.sqlEditorSqlStatement.ShowSyntaxHighlighting = true;
            this.sqlEditorSqlStatement.Size = new System.Drawing.Size(433, 186);
            this.sqlEditorSqlStatement.TabIndex = 3;
            // 
            // parameterSupportMarker1
            // 
            this.parameterSupportMarker1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.parameterSupportMarker1.BackColor = System.Drawing.SystemColors.Window;
            this.parameterSupportMarker1.Dock = System.Windows.Forms.DockStyle.Right;
            this.parameterSupportMarker1.Location = new System.Drawing.Point(436, 16);
            this.parameterSupportMarker1.Name = "parameterSupportMarker1";
            this.parameterSupportMarker1.Size = new System.Drawing.Size(14, 186);
            this.parameterSupportMarker1.TabIndex = 4;
            // 
            // RunSqlStatementControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "RunSqlStatementControl";
            this.Size = new System.Drawing.Size(453, 261);
            this.panel1.ResumeLayout(false);
            this.groupBoxSqlStatement.ResumeLayout(false);
            this.groupBoxSqlStatement.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
