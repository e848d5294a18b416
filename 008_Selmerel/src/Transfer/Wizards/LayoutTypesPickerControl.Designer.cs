using System;
using System.Windows.Forms;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
    public partial class LayoutTypesPickerControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            groupBox1 = new System.Windows.Forms.GroupBox();
            radioButtonQuickBooksSource = new System.Windows.Forms.RadioButton();
            radioButtonWebservice = new System.Windows.Forms.RadioButton();
            radioButtonCobol = new System.Windows.Forms.RadioButton();
            radioButtonSQLQueryBuilderSource = new System.Windows.Forms.RadioButton();
            radioButtonXmlSource = new System.Windows.Forms.RadioButton();
            sqlQueryComboBox = new Selmerel.WindowsControls.EnumComboBox();
            radioButtonSqlQuerySource = new System.Windows.Forms.RadioButton();
            radioButtonDbTableSource = new System.Windows.Forms.RadioButton();
            sourceDatabasecomboBox = new Selmerel.WindowsControls.EnumComboBox();
            radioButtonFixedLengthFileSource = new System.Windows.Forms.RadioButton();
            radioButtonExcelWorksheetSource = new System.Windows.Forms.RadioButton();
            radioButtonDelimitedFileSource = new System.Windows.Forms.RadioButton();
            groupBox2 = new System.Windows.Forms.GroupBox();
            radioButtonQuickBooksDestination = new System.Windows.Forms.RadioButton();
            radioButtonDataModelDestination = new System.Windows.Forms.RadioButton();
            radioButtonXmlDestination = new System.Windows.Forms.RadioButton();
            destinationDatabasecomboBox = new Selmerel.WindowsControls.EnumComboBox();
            radioButtonFixedLengthFileDestination = new System.Windows.Forms.RadioButton();
            radioButtonDbTableDestination = new System.Windows.Forms.RadioButton();
            radioButtonExcelWorksheetDestination = new System.Windows.Forms.RadioButton();
            radioButtonDelimitedFileDestination = new System.Windows.Forms.RadioButton();
            splitContainer = new System.Windows.Forms.SplitContainer();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer).BeginInit();
            splitContainer.Panel1.SuspendLayout();
            splitContainer.Panel2.SuspendLayout();
            splitContainer.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.BackColor = System.Drawing.SystemColors.Window;
            groupBox1.Controls.Add(radioButtonQuickBooksSource);
            groupBox1.Controls.Add(radioButtonWebservice);
            groupBox1.Controls.Add(radioButtonCobol);
            groupBox1.Controls.Add(radioButtonSQLQueryBuilderSource);
            groupBox1.Controls.Add(radioButtonXmlSource);
            groupBox1.Controls.Add(sqlQueryComboBox);
            groupBox1.Controls.Add(radioButtonSqlQuerySource);
            groupBox1.Controls.Add(radioButtonDbTableSource);
            groupBox1.Controls.Add(sourceDatabasecomboBox);
            groupBox1.Controls.Add(radioButtonFixedLengthFileSource);
            groupBox1.Controls.Add(radioButtonExcelWorksheetSource);
            groupBox1.Controls.Add(radioButtonDelimitedFileSource);
            groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBox1.Location = new System.Drawing.Point(0, 0);
            groupBox1.Margin = new System.Windows.Forms.Padding(4);
            groupBox1.Name = "groupBox1";
            groupBox1.Padding = new System.Windows.Forms.Padding(4);
            groupBox1.Size = new System.Drawing.Size(405, 391);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "Source Type";
            // 
            // radioButtonQuickBooksSource
            // 
            radioButtonQuickBooksSource.AutoEllipsis = true;
            radioButtonQuickBooksSource.BackColor = System.Drawing.SystemColors.Window;
            radioButtonQuickBooksSource.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            radioButtonQuickBooksSource.Location = new System.Drawing.Point(32, 273);
            radioButtonQuickBooksSource.Margin = new System.Windows.Forms.Padding(4);
            radioButtonQuickBooksSource.Name = "radioButtonQuickBooksSource";
            radioButtonQuickBooksSource.Size = new System.Drawing.Size(204, 32);
            radioButtonQuickBooksSource.TabIndex = 7;
            radioButtonQuickBooksSource.TabStop = true;
            radioButtonQuickBooksSource.Text = "QuickBooks";
            radioButtonQuickBooksSource.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            radioButtonQuickBooksSource.UseVisualStyleBackColor = false;
            radioButtonQuickBooksSource.CheckedChanged += radioButtonQuickBooksSource_CheckedChanged;
            // 
            // radioButtonWebservice
            // 
            radioButtonWebservice.AutoEllipsis = true;
            radioButtonWebservice.BackColor = System.Drawing.SystemColors.Window;
            radioButtonWebservice.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            radioButtonWebservice.Location = new System.Drawing.Point(32, 305);
            radioButtonWebservice.Margin = new System.Windows.Forms.Padding(4);
            radioButtonWebservice.Name = "radioButtonWebservice";
            radioButtonWebservice.Size = new System.Drawing.Size(204, 32);
            radioButtonWebservice.TabIndex = 8;
            radioButtonWebservice.TabStop = true;
            radioButtonWebservice.Text = "Webservice";
            radioButtonWebservice.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            radioButtonWebservice.UseVisualStyleBackColor = false;
            // 
            // radioButtonCobol
            // 
            radioButtonCobol.AutoEllipsis = true;
            radioButtonCobol.BackColor = System.Drawing.SystemColors.Window;
            radioButtonCobol.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            radioButtonCobol.Location = new System.Drawing.Point(32, 145);
            radioButtonCobol.Margin = new System.Windows.Forms.Padding(4);
            radioButtonCobol.Name = "radioButtonCobol";
            radioButtonCobol.Size = new System.Drawing.Size(204, 32);
            radioButtonCobol.TabIndex = 4;
            radioButtonCobol.TabStop = true;
            radioButtonCobol.Text = "COBOL File";
            radioButtonCobol.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            radioButtonCobol.UseVisualStyleBackColor = false;
            radioButtonCobol.CheckedChanged += radioButtonCobol_CheckedChanged;
            // 
            // radioButtonSQLQueryBuilderSource
            // 
            radioButtonSQLQueryBuilderSource.AutoEllipsis = true;
            radioButtonSQLQueryBuilderSource.BackColor = System.Drawing.SystemColors.Window;
            radioButtonSQLQueryBuilderSource.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            radioButtonSQLQueryBuilderSource.Location = new System.Drawing.Point(32, 241);
            radioButtonSQLQueryBuilderSource.Margin = new System.Windows.Forms.Padding(4);
            radioButtonSQLQueryBuilderSource.Name = "radioButtonSQLQueryBuilderSource";
            radioButtonSQLQueryBuilderSource.Size = new System.Drawing.Size(204, 32);
            radioButtonSQLQueryBuilderSource.TabIndex = 7;
            radioButtonSQLQueryBuilderSource.TabStop = true;
            radioButtonSQLQueryBuilderSource.Text = "Data Model";
            radioButtonSQLQueryBuilderSource.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            radioButtonSQLQueryBuilderSource.UseVisualStyleBackColor = false;
            // 
            // radioButtonXmlSource
            // 
            radioButtonXmlSource.AutoEllipsis = true;
            radioButtonXmlSource.BackColor = System.Drawing.SystemColors.Window;
            radioButtonXmlSource.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            radioButtonXmlSource.Location = new System.Drawing.Point(32, 113);
            radioButtonXmlSource.Margin = new System.Windows.Forms.Padding(4);
            radioButtonXmlSource.Name = "radioButtonXmlSource";
            radioButtonXmlSource.Size = new System.Drawing.Size(204, 32);
            radioButtonXmlSource.TabIndex = 3;
            radioButtonXmlSource.TabStop = true;
            radioButtonXmlSource.Text = "XML";
            radioButtonXmlSource.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            radioButtonXmlSource.UseVisualStyleBackColor = false;
            // 
            // sqlQueryComboBox
            // 
            sqlQueryComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            sqlQueryComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            sqlQueryComboBox.BackColor = System.Drawing.SystemColors.Window;
            sqlQueryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            sqlQueryComboBox.FormattingEnabled = true;
            sqlQueryComboBox.Location = new System.Drawing.Point(243, 214);
            sqlQueryComboBox.Margin = new System.Windows.Forms.Padding(4);
            sqlQueryComboBox.Name = "sqlQueryComboBox";
            sqlQueryComboBox.Size = new System.Drawing.Size(163, 24);
            sqlQueryComboBox.TabIndex = 6;
            // 
            // radioButtonSqlQuerySource
            // 
            radioButtonSqlQuerySource.AutoEllipsis = true;
            radioButtonSqlQuerySource.BackColor = System.Drawing.SystemColors.Window;
            radioButtonSqlQuerySource.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            radioButtonSqlQuerySource.Location = new System.Drawing.Point(32, 209);
            radioButtonSqlQuerySource.Margin = new System.Windows.Forms.Padding(4);
            radioButtonSqlQuerySource.Name = "radioButtonSqlQuerySource";
            radioButtonSqlQuerySource.Size = new System.Drawing.Size(204, 32);
            radioButtonSqlQuerySource.TabIndex = 6;
            radioButtonSqlQuerySource.TabStop = true;
            radioButtonSqlQuerySource.Text = "SQL Query : Provider";
            radioButtonSqlQuerySource.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            radioButtonSqlQuerySource.UseVisualStyleBackColor = false;
            // 
            // radioButtonDbTableSource
            // 
            radioButtonDbTableSource.AutoEllipsis = true;
            radioButtonDbTableSource.BackColor = System.Drawing.SystemColors.Window;
            radioButtonDbTableSource.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            radioButtonDbTableSource.Location = new System.Drawing.Point(32, 177);
            radioButtonDbTableSource.Margin = new System.Windows.Forms.Padding(4);
            radioButtonDbTableSource.Name = "radioButtonDbTableSource";
            radioButtonDbTableSource.Size = new System.Drawing.Size(204, 32);
            radioButtonDbTableSource.TabIndex = 5;
            radioButtonDbTableSource.TabStop = true;
            radioButtonDbTableSource.Text = "Database Table : Provider";
            radioButtonDbTableSource.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            radioButtonDbTableSource.UseVisualStyleBackColor = false;
            // 
            // sourceDatabasecomboBox
            // 
            sourceDatabasecomboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            sourceDatabasecomboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            sourceDatabasecomboBox.BackColor = System.Drawing.SystemColors.Window;
            sourceDatabasecomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            sourceDatabasecomboBox.FormattingEnabled = true;
            sourceDatabasecomboBox.Location = new System.Drawing.Point(243, 182);
            sourceDatabasecomboBox.Margin = new System.Windows.Forms.Padding(4);
            sourceDatabasecomboBox.Name = "sourceDatabasecomboBox";
            sourceDatabasecomboBox.Size = new System.Drawing.Size(163, 24);
            sourceDatabasecomboBox.TabIndex = 5;
            // 
            // radioButtonFixedLengthFileSource
            // 
            radioButtonFixedLengthFileSource.AutoEllipsis = true;
            radioButtonFixedLengthFileSource.BackColor = System.Drawing.SystemColors.Window;
            radioButtonFixedLengthFileSource.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            radioButtonFixedLengthFileSource.Location = new System.Drawing.Point(32, 81);
            radioButtonFixedLengthFileSource.Margin = new System.Windows.Forms.Padding(4);
            radioButtonFixedLengthFileSource.Name = "radioButtonFixedLengthFileSource";
            radioButtonFixedLengthFileSource.Size = new System.Drawing.Size(204, 32);
            radioButtonFixedLengthFileSource.TabIndex = 2;
            radioButtonFixedLengthFileSource.TabStop = true;
            radioButtonFixedLengthFileSource.Text = "Fixed Length File";
            radioButtonFixedLengthFileSource.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            radioButtonFixedLengthFileSource.UseVisualStyleBackColor = false;
            // 
            // radioButtonExcelWorksheetSource
            // 
            radioButtonExcelWorksheetSource.AutoEllipsis = true;
            radioButtonExcelWorksheetSource.BackColor = System.Drawing.SystemColors.Window;
            radioButtonExcelWorksheetSource.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            radioButtonExcelWorksheetSource.Location = new System.Drawing.Point(32, 49);
            radioButtonExcelWorksheetSource.Margin = new System.Windows.Forms.Padding(4);
            radioButtonExcelWorksheetSource.Name = "radioButtonExcelWorksheetSource";
            radioButtonExcelWorksheetSource.Size = new System.Drawing.Size(204, 32);
            radioButtonExcelWorksheetSource.TabIndex = 1;
            radioButtonExcelWorksheetSource.TabStop = true;
            radioButtonExcelWorksheetSource.Text = "Excel Worksheet";
            radioButtonExcelWorksheetSource.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            radioButtonExcelWorksheetSource.UseVisualStyleBackColor = false;
            // 
            // radioButtonDelimitedFileSource
            // 
            radioButtonDelimitedFileSource.AutoEllipsis = true;
            radioButtonDelimitedFileSource.BackColor = System.Drawing.SystemColors.Window;
            radioButtonDelimitedFileSource.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            radioButtonDelimitedFileSource.Location = new System.Drawing.Point(32, 17);
            radioButtonDelimitedFileSource.Margin = new System.Windows.Forms.Padding(4);
            radioButtonDelimitedFileSource.Name = "radioButtonDelimitedFileSource";
            radioButtonDelimitedFileSource.Size = new System.Drawing.Size(204, 32);
            radioButtonDelimitedFileSource.TabIndex = 0;
            radioButtonDelimitedFileSource.TabStop = true;
            radioButtonDelimitedFileSource.Text = "Delimited File";
            radioButtonDelimitedFileSource.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            radioButtonDelimitedFileSource.UseVisualStyleBackColor = false;
            // 
            // groupBox2
            // 
            groupBox2.BackColor = System.Drawing.SystemColors.Window;
            groupBox2.Controls.Add(radioButtonQuickBooksDestination);
            groupBox2.Controls.Add(radioButtonDataModelDestination);
            groupBox2.Controls.Add(radioButtonXmlDestination);
            groupBox2.Controls.Add(destinationDatabasecomboBox);
            groupBox2.Controls.Add(radioButtonFixedLengthFileDestination);
            groupBox2.Controls.Add(radioButtonDbTableDestination);
            groupBox2.Controls.Add(radioButtonExcelWorksheetDestination);
            groupBox2.Controls.Add(radioButtonDelimitedFileDestination);
            groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBox2.Location = new System.Drawing.Point(0, 0);
            groupBox2.Margin = new System.Windows.Forms.Padding(4);
            groupBox2.Name = "groupBox2";
            groupBox2.Padding = new System.Windows.Forms.Padding(4);
            groupBox2.Size = new System.Drawing.Size(413, 391);
            groupBox2.TabIndex = 1;
            groupBox2.TabStop = false;
            groupBox2.Text = "Destination Type";
            // 
            // radioButtonQuickBooksDestination
            // 
            radioButtonQuickBooksDestination.AutoEllipsis = true;
            radioButtonQuickBooksDestination.BackColor = System.Drawing.SystemColors.Window;
            radioButtonQuickBooksDestination.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            radioButtonQuickBooksDestination.Location = new System.Drawing.Point(37, 220);
            radioButtonQuickBooksDestination.Margin = new System.Windows.Forms.Padding(4);
            radioButtonQuickBooksDestination.Name = "radioButtonQuickBooksDestination";
            radioButtonQuickBooksDestination.Size = new System.Drawing.Size(201, 32);
            radioButtonQuickBooksDestination.TabIndex = 6;
            radioButtonQuickBooksDestination.TabStop = true;
            radioButtonQuickBooksDestination.Text = "QuickBooks";
            radioButtonQuickBooksDestination.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            radioButtonQuickBooksDestination.UseVisualStyleBackColor = false;
            radioButtonQuickBooksDestination.CheckedChanged += radioButtonQuickBooksDestination_CheckedChanged;
            // 
            // radioButtonDataModelDestination
            // 
            radioButtonDataModelDestination.AutoEllipsis = true;
            radioButtonDataModelDestination.BackColor = System.Drawing.SystemColors.Window;
            radioButtonDataModelDestination.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            radioButtonDataModelDestination.Location = new System.Drawing.Point(37, 187);
            radioButtonDataModelDestination.Margin = new System.Windows.Forms.Padding(4);
            radioButtonDataModelDestination.Name = "radioButtonDataModelDestination";
            radioButtonDataModelDestination.Size = new System.Drawing.Size(201, 32);
            radioButtonDataModelDestination.TabIndex = 5;
            radioButtonDataModelDestination.TabStop = true;
            radioButtonDataModelDestination.Text = "Data Model";
            radioButtonDataModelDestination.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            radioButtonDataModelDestination.UseVisualStyleBackColor = false;
            // 
            // radioButtonXmlDestination
            // 
            radioButtonXmlDestination.AutoEllipsis = true;
            radioButtonXmlDestination.BackColor = System.Drawing.SystemColors.Window;
            radioButtonXmlDestination.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            radioButtonXmlDestination.Location = new System.Drawing.Point(37, 121);
            radioButtonXmlDestination.Margin = new System.Windows.Forms.Padding(4);
            radioButtonXmlDestination.Name = "radioButtonXmlDestination";
            radioButtonXmlDestination.Size = new System.Drawing.Size(201, 32);
            radioButtonXmlDestination.TabIndex = 3;
            radioButtonXmlDestination.TabStop = true;
            radioButtonXmlDestination.Text = "XML";
            radioButtonXmlDestination.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            radioButtonXmlDestination.UseVisualStyleBackColor = false;
            // 
            // destinationDatabasecomboBox
            // 
            destinationDatabasecomboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            destinationDatabasecomboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            destinationDatabasecomboBox.BackColor = System.Drawing.SystemColors.Window;
            destinationDatabasecomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            destinationDatabasecomboBox.FormattingEnabled = true;
            destinationDatabasecomboBox.Location = new System.Drawing.Point(246, 158);
            destinationDatabasecomboBox.Margin = new System.Windows.Forms.Padding(4);
            destinationDatabasecomboBox.Name = "destinationDatabasecomboBox";
            destinationDatabasecomboBox.Size = new System.Drawing.Size(163, 24);
            destinationDatabasecomboBox.TabIndex = 6;
            // 
            // radioButtonFixedLengthFileDestination
            // 
            radioButtonFixedLengthFileDestination.AutoEllipsis = true;
            radioButtonFixedLengthFileDestination.BackColor = System.Drawing.SystemColors.Window;
            radioButtonFixedLengthFileDestination.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            radioButtonFixedLengthFileDestination.Location = new System.Drawing.Point(37, 87);
            radioButtonFixedLengthFileDestination.Margin = new System.Windows.Forms.Padding(4);
            radioButtonFixedLengthFileDestination.Name = "radioButtonFixedLengthFileDestination";
            radioButtonFixedLengthFileDestination.Size = new System.Drawing.Size(201, 32);
            radioButtonFixedLengthFileDestination.TabIndex = 2;
            radioButtonFixedLengthFileDestination.TabStop = true;
            radioButtonFixedLengthFileDestination.Text = "Fixed Length File";
            radioButtonFixedLengthFileDestination.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            radioButtonFixedLengthFileDestination.UseVisualStyleBackColor = false;
            // 
            // radioButtonDbTableDestination
            // 
            radioButtonDbTableDestination.AutoEllipsis = true;
            radioButtonDbTableDestination.BackColor = System.Drawing.SystemColors.Window;
            radioButtonDbTableDestination.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            radioButtonDbTableDestination.Location = new System.Drawing.Point(37, 154);
            radioButtonDbTableDestination.Margin = new System.Windows.Forms.Padding(4);
            radioButtonDbTableDestination.Name = "radioButtonDbTableDestination";
            radioButtonDbTableDestination.Size = new System.Drawing.Size(201, 32);
            radioButtonDbTableDestination.TabIndex = 4;
            radioButtonDbTableDestination.TabStop = true;
            radioButtonDbTableDestination.Text = "Database Table : Provider";
            radioButtonDbTableDestination.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            radioButtonDbTableDestination.UseVisualStyleBackColor = false;
            // 
            // radioButtonExcelWorksheetDestination
            // 
            radioButtonExcelWorksheetDestination.AutoEllipsis = true;
            radioButtonExcelWorksheetDestination.BackColor = System.Drawing.SystemColors.Window;
            radioButtonExcelWorksheetDestination.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            radioButtonExcelWorksheetDestination.Location = new System.Drawing.Point(37, 54);
            radioButtonExcelWorksheetDestination.Margin = new System.Windows.Forms.Padding(4);
            radioButtonExcelWorksheetDestination.Name = "radioButtonExcelWorksheetDestination";
            radioButtonExcelWorksheetDestination.Size = new System.Drawing.Size(201, 32);
            radioButtonExcelWorksheetDestination.TabIndex = 1;
            radioButtonExcelWorksheetDestination.TabStop = true;
            radioButtonExcelWorksheetDestination.Text = "Excel Worksheet";
            radioButtonExcelWorksheetDestination.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            radioButtonExcelWorksheetDestination.UseVisualStyleBackColor = false;
            // 
            // radioButtonDelimitedFileDestination
            // 
            radioButtonDelimitedFileDestination.AutoEllipsis = true;
            radioButtonDelimitedFileDestination.BackColor = System.Drawing.SystemColors.Window;
            radioButtonDelimitedFileDestination.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            radioButtonDelimitedFileDestination.Location = new System.Drawing.Point(37, 21);
            radioButtonDelimitedFileDestination.Margin = new System.Windows.Forms.Padding(4);
            radioButtonDelimitedFileDestination.Name = "radioButtonDelimitedFileDestination";
            radioButtonDelimitedFileDestination.Size = new System.Drawing.Size(201, 32);
            radioButtonDelimitedFileDestination.TabIndex = 0;
            radioButtonDelimitedFileDestination.TabStop = true;
            radioButtonDelimitedFileDestination.Text = "Delimited File";
            radioButtonDelimitedFileDestination.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            radioButtonDelimitedFileDestination.UseVisualStyleBackColor = false;
            // 
            // splitContainer
            // 
            splitContainer.BackColor = System.Drawing.SystemColors.Window;
            splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer.Location = new System.Drawing.Point(0, 0);
            splitContainer.Margin = new System.Windows.Forms.Padding(4);
            splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            splitContainer.Panel1.BackColor = System.Drawing.SystemColors.Window;
            splitContainer.Panel1.Controls.Add(groupBox1);
            // 
            // splitContainer.Panel2
            // 
            splitContainer.Panel2.BackColor = System.Drawing.SystemColors.Window;
            splitContainer.Panel2.Controls.Add(groupBox2);
            splitContainer.Size = new System.Drawing.Size(819, 391);
            splitContainer.SplitterDistance = 405;
            splitContainer.SplitterWidth = 1;
            splitContainer.TabIndex = 2;
            // 
            // LayoutTypesPickerControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(splitContainer);
            Margin = new System.Windows.Forms.Padding(4);
            Name = "LayoutTypesPickerControl";
            Size = new System.Drawing.Size(819, 391);
            groupBox1.ResumeLayout(false);
            groupBox2.ResumeLayout(false);
            splitContainer.Panel1.ResumeLayout(false);
            splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer).EndInit();
            splitContainer.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radioButtonSqlQuerySource;
        private System.Windows.Forms.RadioButton radioButtonDbTableSource;
        private System.Windows.Forms.RadioButton radioButtonFixedLengthFileSource;
        private System.Windows.Forms.RadioButton radioButtonExcelWorksheetSource;
        private System.Windows.Forms.RadioButton radioButtonDelimitedFileSource;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton radioButtonDbTableDestination;
        private System.Windows.Forms.RadioButton radioButtonExcelWorksheetDestination;
        private System.Windows.Forms.RadioButton radioButtonDelimitedFileDestination;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.RadioButton radioButtonFixedLengthFileDestination;
        private EnumComboBox sqlQueryComboBox;
        private EnumComboBox sourceDatabasecomboBox;
        private EnumComboBox destinationDatabasecomboBox;
        private System.Windows.Forms.RadioButton radioButtonXmlSource;
        private System.Windows.Forms.RadioButton radioButtonSQLQueryBuilderSource;
        private System.Windows.Forms.RadioButton radioButtonCobol;
        private System.Windows.Forms.RadioButton radioButtonXmlDestination;
        private System.Windows.Forms.RadioButton radioButtonDataModelDestination;
        private RadioButton radioButtonWebservice;
        private RadioButton radioButtonQuickBooksSource;
        private RadioButton radioButtonQuickBooksDestination;
    }
}
