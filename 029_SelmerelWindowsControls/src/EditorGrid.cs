/*
 * Wraps a DataGridView in a user control that builds its columns from an EditorGridColumnList,
 * binds them to an IList of objects of EditorObjectType, and keeps per-row error text. Setting
 * Data drives everything: each EditorGridColumn is resolved by reflection against EditorObjectType
 * to pick a cell type and value type, the columns are added in list order, and the list is then
 * bound through a fresh BindingSource. Row validation asks IVerifiable items to verify themselves
 * and writes their messages as row error text. HasErrors rescans that text lazily after any set or
 * clear. Cell edits are re-raised as CellValueChanged carrying the matching EditorGridColumn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.RulesEngine;

namespace Selmerel.WindowsControls
{
    public class EditorGrid : BaseUserControl
    {
        /// <summary>
        /// Backs AllowUpDown; the setter also shows or hides the Up and Down buttons and the panel
        /// that holds them.
        /// </summary>
        private bool _AllowUpDown;
        private BindingSource _BindingSource;
        private IList _Data;
        private GridType _GridType;
        private bool _HasErrors;
        /// <summary>
        /// Dirty flag set by SetError and ClearError, so HasErrors rescans the rows only when error
        /// text may have changed.
        /// </summary>
        private bool _HasErrorsRequiresRecalculataion;
        private IContainer components;
        private DataGridView dataGridView1;
        private Button buttonDown;
        private Button buttonUp;
        private ErrorProvider errorProvider;
        private Label labelTitle;
        private SplitContainer splitContainer;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn Column2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        /// <summary>
        /// Column definitions read by BuildGrid each time Data is set; editing the list afterwards
        /// changes nothing on screen until Data is assigned again.
        /// </summary>
        private readonly EditorGridColumnList _Columns = new EditorGridColumnList();

        public EditorGrid()
        {
            // Designer setup has to run first so the grid and error provider exist before the
            // events below are wired to them.
            InitializeComponent();

            SetCustomStyle();

            dataGridView1.CellValueChanged += dataGridView1_CellValueChanged;
            dataGridView1.RowValidating += dataGridView1_RowValidating;

            errorProvider.ContainerControl = this;
            errorProvider.DataSource = dataGridView1.Rows;
            dataGridView1.DataError += dataGridView1_DataError;
            dataGridView1.CellPainting += dataGridView1_CellPainting;
        }

        /// <summary>
        /// Paints each data cell itself and leaves header cells (row or column index -1) to the
        /// default painter. Border is left out of the paint parts, so the grid's own cell border is
        /// replaced by the two dotted lines drawn below along the bottom and right edges.
        /// </summary>
        private void dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                using (Brush gridBrush = new SolidBrush(dataGridView1.GridColor), backColorBrush = new SolidBrush(e.CellStyle.BackColor))
                {
                    using (Pen gridLinePen = new Pen(dataGridView1.GridColor))
                    {
                        // Erase the cell.
                        e.Graphics.FillRectangle(backColorBrush, e.CellBounds);

                        gridLinePen.Width = 0.1f;
                        gridLinePen.DashStyle = DashStyle.Dot;
                        e.Paint(e.CellBounds, DataGridViewPaintParts.Background |
                                              DataGridViewPaintParts.ContentBackground |
                                              DataGridViewPaintParts.ContentForeground |
                                              DataGridViewPaintParts.ErrorIcon |
                                              DataGridViewPaintParts.Focus |
                                              DataGridViewPaintParts.SelectionBackground);
                        // Marks the cell as painted so the grid does not paint it again over the
                        // custom lines.
                        e.Handled = true;

                        // Draw the bottom grid line.
                        e.Graphics.DrawLine(gridLinePen, e.CellBounds.Left, e.CellBounds.Bottom - 1,
                            e.CellBounds.Right - 1, e.CellBounds.Bottom - 1);

                        // Draw the (right) border grid line.
                        e.Graphics.DrawLine(gridLinePen, e.CellBounds.Right - 1, e.CellBounds.Top, e.CellBounds.Right - 1,
                            e.CellBounds.Bottom);
                    }
                }
            }
        }

        /// <summary>
        /// Runs when focus leaves a row: stale error text is cleared first, the uncommitted new row
        /// is skipped, and the bound item is then verified, which may set fresh error text.
        /// </summary>
        private void dataGridView1_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            ClearError(e.RowIndex);
            if (dataGridView1.Rows[e.RowIndex].IsNewRow) return;
            VerifyDataItem(e.RowIndex);
        }

        /// <summary>
        /// Stops at the first row with non-empty ErrorText. The field itself is passed as the out
        /// argument, so the result lands in the cached value and the dirty flag is reset.
        /// </summary>
        private void RecalculateHasErrors(out bool _HasErrors)
        {
            _HasErrors = false;
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                if (!string.IsNullOrEmpty(row.ErrorText))
                {
                    _HasErrors = true;
                    break;
                }
            }

            _HasErrorsRequiresRecalculataion = false;
        }

        /// <summary>
        /// Setting error text through SetError and ClearError, rather than on the row directly, is
        /// what keeps HasErrors accurate.
        /// </summary>
        public void SetError(int rowIndex, string errorMessage)
        {
            dataGridView1.Rows[rowIndex].ErrorText = errorMessage;
            _HasErrorsRequiresRecalculataion = true;
        }

        public void ClearError(int rowIndex)
        {
            dataGridView1.Rows[rowIndex].ErrorText = string.Empty;
            _HasErrorsRequiresRecalculataion = true;
        }

        /// <summary>
        /// Conversion or formatting failures reported by the grid become the row's error text, so
        /// handling this event replaces the grid's default error dialog.
        /// </summary>
        private void dataGridView1_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            SetError(e.RowIndex, e.Exception.Message);
        }

        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Ignores header cells and any grid column beyond the definition list. e.ColumnIndex
            // is the collection index, which matches Columns because BuildGrid adds them in list
            // order, even after the user drags columns to a new display order.
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || e.ColumnIndex >= Columns.Count) return;
            var currentColumn = Columns[e.ColumnIndex];
            var currentRow = dataGridView1.Rows[e.RowIndex];
            var eventArgs = new EditGridRowEventArgs(currentColumn, currentRow, e.RowIndex);

            OnCellValueChanged(eventArgs);
        }

        public event EventHandler<EditGridRowEventArgs> CellValueChanged;

        protected virtual void OnCellValueChanged(EditGridRowEventArgs e)
        {
            if (CellValueChanged != null) CellValueChanged(this, e);
        }

        /// <summary>
        /// Does nothing when no data is bound or the row has no item yet, e.g. rowIndex 3 with only
        /// 3 items. Items that are not IVerifiable are never flagged here.
        /// </summary>
        private void VerifyDataItem(int rowIndex)
        {
            if (Data == null || Data.Count <= rowIndex) return;
            var verifiable = Data[rowIndex] as IVerifiable;
            if (verifiable != null)
            {
                var context = new VerificationContext();
                verifiable.Verify(context);
                var errorMessage = string.Empty;
                // Appends each message, putting CRLF before it once the text already holds more
                // than one character, so two messages show on two lines of the row's error text.
                foreach (VerificationError error in context.Messages)
                {
                    if (errorMessage.Length > 1) errorMessage += "\r\n";
                    errorMessage += error.Message;
                }

                // An error is set only when verification produced text; the ClearError call in
                // RowValidating has already handled the clean case.
                if (!string.IsNullOrEmpty(errorMessage)) SetError(rowIndex, errorMessage);
            }
        }

        public string Title
        {
            get => labelTitle.Text;
            set => labelTitle.Text = value;
        }

        /// <summary>
        /// Reads false until some error has been set, since both the cache and the dirty flag start
        /// false.
        /// </summary>
        public bool HasErrors
        {
            get
            {
                if (_HasErrorsRequiresRecalculataion) RecalculateHasErrors(out _HasErrors);
                return _HasErrors;
            }
        }

        [Browsable(true)]
        public GridType GridType
        {
            get => _GridType;
            // Sets only the grid-level ReadOnly. Each column's ReadOnly is computed from GridType
            // in GetColumn, so GridType must be set before Data for the columns to pick it up.
            set
            {
                _GridType = value;
                dataGridView1.ReadOnly = value == GridType.ReadOnly;
            }
        }

        [Browsable(true)]
        public bool AllowInsert
        {
            get => dataGridView1.AllowUserToAddRows;
            set => dataGridView1.AllowUserToAddRows = value;
        }

        [Browsable(true)]
        public bool AllowDelete
        {
            get => dataGridView1.AllowUserToDeleteRows;
            set => dataGridView1.AllowUserToDeleteRows = value;
        }

        [Browsable(true)]
        public bool AllowUpDown
        {
            get => _AllowUpDown;
            set
            {
                _AllowUpDown = value;
                buttonDown.Visible = value;
                buttonUp.Visible = value;
                // Collapsing Panel1 lets the grid take the whole height of the split container
                // when the buttons are hidden.
                splitContainer.Panel1Collapsed = !value;
            }
        }

        [Browsable(false)]
        public string SequenceMember { get; set; }

        /// <summary>
        /// Read in GetColumn while columns are built, so it has to be set before Data.
        /// </summary>
        [Browsable(true)]
        public bool AllowSort { get; set; }

        public string AssemblyName { get; set; }
        public string TypeName { get; set; }

        /// <summary>
        /// Must be set before a non-null Data is assigned outside design mode; every column's
        /// MemberName is looked up on this type.
        /// </summary>
        [Browsable(false)]
        public Type EditorObjectType { get; set; }

        [Browsable(true)]
        public EditorGridColumnList Columns => _Columns;

        [Browsable(false)]
        public IList Data
        {
            get => _Data;
            set
            {
                // The type check is skipped in design mode and when the value is null.
                if (!DesignMode && value != null && EditorObjectType == null)
                    throw new InvalidOperationException(Messages.CannotSetTheDataPropertyWithoutSpecifyingTheEditorObjectType.Text);
                _Data = value;

                // Columns are built before binding because AutoGenerateColumns is turned off; the
                // binding only fills rows into the columns already present, matched by
                // DataPropertyName.
                BuildGrid();
                PopulateGrid();
            }
        }

        private void BuildGrid()
        {
            // Removes any previous columns, including the designer's placeholder columns, before
            // rebuilding from Columns.
            dataGridView1.Columns.Clear();
            dataGridView1.AutoGenerateColumns = false;
            dataGridView1.AllowUserToResizeColumns = true;
            for (var i = 0; i < Columns.Count; i++)
            {
                var column = GetColumn(i);
                // NotSet makes the column inherit the grid's auto-size mode, so the width applied
                // in GetColumn holds unless the grid itself auto-sizes.
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
                dataGridView1.Columns.Add(column);
            }
        }

        /// <summary>
        /// Picks the cell type from the member's declared type: enums get a combo listing
        /// Enum.GetValues, bool a check box, DateTime a CalendarColumn, and everything else a text
        /// box. For example, a double member is formatted with N3, so 1234.5 shows as 1,234.500
        /// under an en-US culture.
        /// </summary>
        protected virtual DataGridViewColumn GetDefaultColumn(EditorGridColumn column)
        {
            DataGridViewColumn gridColumn;
            var type = GetColumnDataType(column);
            if (type.IsEnum)
            {
                gridColumn = new DataGridViewComboBoxColumn();
                var comboColumn = (DataGridViewComboBoxColumn)gridColumn;
                comboColumn.DataSource = Enum.GetValues(type);
                comboColumn.DisplayStyleForCurrentCellOnly = true;
            }
            else if (type == typeof(bool))
            {
                gridColumn = new DataGridViewCheckBoxColumn();
            }
            else if (type == typeof(DateTime))
            {
                gridColumn = new CalendarColumn();
            }
            else
            {
                gridColumn = new DataGridViewTextBoxColumn();
                var textColumn = (DataGridViewTextBoxColumn)gridColumn;
                if (type == typeof(double)) textColumn.CellTemplate.Style.Format = "N3";
            }

            gridColumn.HeaderCell.Style.WrapMode = DataGridViewTriState.False;
            return gridColumn;
        }

        /// <summary>
        /// Builds one grid column for Columns[index]: ControlType picks the column class, and the
        /// common settings are applied afterwards. Combo columns take their list from the
        /// definition's DataSource, ComboDataField and ComboDisplayField. Rule columns need an
        /// Interpreter that is a NetInterpreter. Custom columns are created through the type's
        /// parameterless constructor.
        /// </summary>
        protected virtual DataGridViewColumn GetColumn(int index)
        {
            var editorColumn = Columns[index];
            DataGridViewColumn gridColumn = null;
            switch (editorColumn.ControlType)
            {
                case ColumnControlType.Default:
                    gridColumn = GetDefaultColumn(editorColumn);
                    break;

                case ColumnControlType.Checkbox:
                    gridColumn = new DataGridViewCheckBoxColumn();
                    break;

                case ColumnControlType.Combo:
                    gridColumn = new DataGridViewComboBoxColumn();
                    ((DataGridViewComboBoxColumn)gridColumn).DisplayStyleForCurrentCellOnly = true;
                    FillCombo(editorColumn, gridColumn);
                    break;

                case ColumnControlType.Text:
                    gridColumn = new DataGridViewTextBoxColumn();
                    break;

                case ColumnControlType.Rule:
                    gridColumn = new ExpressionBoxColumn((NetInterpreter)editorColumn.Interpreter,
                        editorColumn.IncludeAggregateFunctions, editorColumn.RuleReturnType);
                    break;

                case ColumnControlType.Custom:
                    gridColumn = (DataGridViewColumn)Activator.CreateInstance(editorColumn.ColumnCustomControlType);
                    break;

                default:
                    MessageBox.Show(string.Format(Messages.CustomControlTypeP0IsNotSupportedByThisGrid.Text, editorColumn.ControlType));
                    break;
            }

            // DataPropertyName ties the column to the bound item's member of that name.
            gridColumn.DataPropertyName = editorColumn.MemberName;
            // A zero or negative width keeps the grid's default width.
            if (editorColumn.Width > 0) gridColumn.Width = editorColumn.Width;
            gridColumn.Resizable = DataGridViewTriState.True;
            gridColumn.SortMode = AllowSort ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
            gridColumn.HeaderCell.Style.WrapMode = DataGridViewTriState.False;
            gridColumn.DisplayIndex = index;
            // A column is editable only when the grid is in InPlaceEdting mode and the definition
            // is not ReadOnly; for example, GridType.ReadOnly makes every column read-only
            // whatever the definition says.
            gridColumn.ReadOnly = GridType != GridType.InPlaceEdting || editorColumn.ReadOnly;
            gridColumn.Frozen = editorColumn.Fixed;
            FillColumnAttributes(gridColumn, editorColumn);
            return gridColumn;
        }

        private static void FillCombo(EditorGridColumn editorColumn, DataGridViewColumn column)
        {
            (column as DataGridViewComboBoxColumn).DataSource = editorColumn.DataSource;
            (column as DataGridViewComboBoxColumn).ValueMember = editorColumn.ComboDataField;
            (column as DataGridViewComboBoxColumn).DisplayMember = editorColumn.ComboDisplayField;
        }

        /// <summary>
        /// Sets the header, value type and name from the definition; the value type is resolved
        /// again by reflection, which also rewrites MemberInfo.
        /// </summary>
        private void FillColumnAttributes(DataGridViewColumn column, EditorGridColumn editorColumn)
        {
            column.HeaderText = editorColumn.Title;
            column.ValueType = GetColumnDataType(editorColumn);
            column.Name = editorColumn.MemberName;
        }

        /// <summary>
        /// Looks the member up by name on EditorObjectType, takes the first match and stores it in
        /// the definition's MemberInfo as a side effect. Properties yield PropertyType and fields
        /// yield FieldType; an unknown name or any other kind of member, such as a method, throws.
        /// </summary>
        private Type GetColumnDataType(EditorGridColumn editorColumn)
        {
            var foundMembers = EditorObjectType.GetMember(editorColumn.MemberName);

            if (foundMembers == null || foundMembers.Length == 0)
                throw new Exception(string.Format(Messages.InvalidMemberNameP0.Text, editorColumn.MemberName));
            editorColumn.MemberInfo = foundMembers[0];
            if (foundMembers[0].MemberType == MemberTypes.Property) return (foundMembers[0] as PropertyInfo).PropertyType;
            if (foundMembers[0].MemberType == MemberTypes.Field) return (foundMembers[0] as FieldInfo).FieldType;
            throw new Exception(string.Format(Messages.InvalidMemberNameP0_OnlyPropertiesAreAllowed.Text, editorColumn.MemberName));
        }

        private void PopulateGrid()
        {
            // A new BindingSource is created on every Data assignment, so the grid is not left
            // bound to the previous list.
            _BindingSource = new BindingSource();
            _BindingSource.DataSource = Data;
            dataGridView1.DataSource = _BindingSource;
        }

        private void SetCustomStyle()
        {
        }

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Replaces the designer's fixed texts with localized strings for the buttons and the
        /// placeholder column headers.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            buttonDown.Text = Selmerel.Localization.Localizable.Controls.EditorGrid_buttonDown_Text;
            buttonUp.Text = Selmerel.Localization.Localizable.Controls.EditorGrid_buttonUp_Text;
            dataGridViewTextBoxColumn1.HeaderText = Selmerel.Localization.Localizable.Controls.EditorGrid_dataGridViewTextBoxColumn1_HeaderText;
            dataGridViewTextBoxColumn2.HeaderText = Selmerel.Localization.Localizable.Controls.EditorGrid_dataGridViewTextBoxColumn2_HeaderText;
            Column1.HeaderText = Selmerel.Localization.Localizable.Controls.EditorGrid_Column1_HeaderText;
            Column2.HeaderText = Selmerel.Localization.Localizable.Controls.EditorGrid_Column2_HeaderText;
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing the container also disposes the ErrorProvider that was created with it.
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the buttons sit in the top panel of a horizontal split fixed at 25
        /// pixels, and the grid fills the bottom panel.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var headerStyle = new DataGridViewCellStyle();
            dataGridView1 = new DataGridView();
            buttonDown = new Button();
            buttonUp = new Button();
            errorProvider = new ErrorProvider(components);
            labelTitle = new Label();
            splitContainer = new SplitContainer();
            dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            Column1 = new DataGridViewTextBoxColumn();
            Column2 = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)dataGridView1).BeginInit();
            ((ISupportInitialize)errorProvider).BeginInit();
            splitContainer.Panel1.SuspendLayout();
            splitContainer.Panel2.SuspendLayout();
            splitContainer.SuspendLayout();
            SuspendLayout();
            //
            // dataGridView1
            //
            dataGridView1.AllowUserToOrderColumns = true;
            dataGridView1.BackgroundColor = SystemColors.Window;
            dataGridView1.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            headerStyle.BackColor = Color.FromArgb(245, 245, 235);
            headerStyle.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            headerStyle.ForeColor = SystemColors.WindowText;
            headerStyle.Padding = new Padding(0, 3, 0, 3);
            headerStyle.SelectionBackColor = SystemColors.Highlight;
            headerStyle.SelectionForeColor = SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            dataGridView1.ColumnHeadersDefaultCellStyle = headerStyle;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new DataGridViewColumn[] { Column1, Column2 });
            dataGridView1.Dock = DockStyle.Fill;
            dataGridView1.EnableHeadersVisualStyles = false;
            dataGridView1.GridColor = Color.Silver;
            dataGridView1.Location = new Point(0, 0);
            dataGridView1.Name = "dataGridView1";
            dataGridView1.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridView1.RowTemplate.Height = 20;
            dataGridView1.Size = new Size(510, 414);
            dataGridView1.TabIndex = 4;
            dataGridView1.CellContentClick += dataGridView1_CellContentClick;
            //
            // buttonDown
            //
            buttonDown.Location = new Point(454, 3);
            buttonDown.Name = "buttonDown";
            buttonDown.Size = new Size(53, 23);
            buttonDown.TabIndex = 1;
            buttonDown.Text = "Down";
            buttonDown.UseVisualStyleBackColor = true;
            //
            // buttonUp
            //
            buttonUp.Location = new Point(395, 3);
            buttonUp.Name = "buttonUp";
            buttonUp.Size = new Size(53, 23);
            buttonUp.TabIndex = 2;
            buttonUp.Text = "Up";
            buttonUp.UseVisualStyleBackColor = true;
            //
            // errorProvider
            //
            errorProvider.ContainerControl = this;
            //
            // labelTitle
            //
            labelTitle.AutoSize = true;
            labelTitle.Location = new Point(4, 10);
            labelTitle.Name = "labelTitle";
            labelTitle.Size = new Size(0, 13);
            labelTitle.TabIndex = 3;
            //
            // splitContainer
            //
            splitContainer.Dock = DockStyle.Fill;
            splitContainer.FixedPanel = FixedPanel.Panel1;
            splitContainer.IsSplitterFixed = true;
            splitContainer.Location = new Point(0, 0);
            splitContainer.Name = "splitContainer";
            splitContainer.Orientation = Orientation.Horizontal;
            splitContainer.Panel1.Controls.Add(buttonUp);
            splitContainer.Panel1.Controls.Add(buttonDown);
            splitContainer.Panel2.Controls.Add(dataGridView1);
            splitContainer.Size = new Size(510, 440);
            splitContainer.SplitterDistance = 25;
            splitContainer.SplitterWidth = 1;
            splitContainer.TabIndex = 5;
            //
            // dataGridViewTextBoxColumn1
            //
            dataGridViewTextBoxColumn1.Frozen = true;
            dataGridViewTextBoxColumn1.HeaderText = "Column1";
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            //
            // dataGridViewTextBoxColumn2
            //
            dataGridViewTextBoxColumn2.HeaderText = "Column2";
            dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            //
            // Column1
            //
            Column1.Frozen = true;
            Column1.HeaderText = "Column1";
            Column1.Name = "Column1";
            //
            // Column2
            //
            Column2.HeaderText = "Column2";
            Column2.Name = "Column2";
            //
            // EditorGrid
            //
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(splitContainer);
            Controls.Add(labelTitle);
            Name = "EditorGrid";
            Size = new Size(510, 440);
            ((ISupportInitialize)dataGridView1).EndInit();
            ((ISupportInitialize)errorProvider).EndInit();
            splitContainer.Panel1.ResumeLayout(false);
            splitContainer.Panel2.ResumeLayout(false);
            splitContainer.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
