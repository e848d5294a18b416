/*
 * Provides an editor for the paging settings of a REST source, with one pattern selector and two
 * overlapping panels: a page-number range with a repeating item, and a response field that holds
 * the next page URL. SetPagingInfo loads an ApiPagingInfo into the controls and GetPagingInfo
 * builds a new one from them. Changing the pattern switches which panel is visible. Changing the
 * field location refills the field combo from header or body field lists, which are stored only by
 * SetPagingInfo.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Rest;

namespace Selmerel.WindowsControls
{
    public class ApiPagingControl : BaseUserControl
    {
        private RuleTreeCombo comboBoxRepeatingNode;
        private Label label2;
        private Label label12;
        private NumericUpDown numericUpDownLastPageOrItem;
        private Label label11;
        private NumericUpDown numericUpDownFirstPageOrItem;
        private Label label10;
        private Label label13;
        private ComboBox comboBoxHeaderField;
        private Label labelHeaderField;
        private Label label9;
        private EnumComboBox enumComboBoxPagingPattern;
        private Panel panelMain;
        private Panel panelNumberPaging;
        private Panel panelUrlPaging;
        private Label label1;
        private Label label3;
        private EnumComboBox enumComboBoxPageFieldLocation;

        /// <summary>
        /// Null until SetPagingInfo stores them. A null list leaves the field combo with no items.
        /// </summary>
        private List<string> _headerFields { get; set; }
        private List<string> _bodyFields { get; set; }

        public ApiPagingControl()
        {
            InitializeComponent();
            // NumericUpDown keeps its default Minimum of 0, so each value is in 0..int.MaxValue
            // and the int casts in GetPagingInfo cannot overflow.
            numericUpDownFirstPageOrItem.Maximum = int.MaxValue;
            numericUpDownLastPageOrItem.Maximum = int.MaxValue;

            enumComboBoxPagingPattern.EnumType   = typeof(RestPagingPattern);
            enumComboBoxPagingPattern.EnumFilter = new List<object> {RestPagingPattern.NoPaging, RestPagingPattern.NextPageUrl};
            // The handler is attached before the start value is set, so selecting NoPaging here
            // can already hide both panels.
            enumComboBoxPagingPattern.SelectedIndexChanged         += enumComboBoxPagingPattern_SelectedIndexChanged;
            enumComboBoxPagingPattern.CurrentEnumValue              = RestPagingPattern.NoPaging;

            enumComboBoxPageFieldLocation.EnumType = typeof(RestParameterLocationType);
            enumComboBoxPageFieldLocation.EnumFilter = new List<object> { RestParameterLocationType.ResponseHeaders, RestParameterLocationType.ResponseBody};
            enumComboBoxPageFieldLocation.SelectedIndexChanged += enumComboBoxPageFieldLocation_SelectedIndexChanged;
            enumComboBoxPageFieldLocation.CurrentEnumValue = RestParameterLocationType.ResponseHeaders;
        }

        private bool _showHeadersList;
        public bool ShowHeadersList
        {
            get => _showHeadersList;
            // Only the field combo is hidden; its label stays visible.
            set
            {
                _showHeadersList = value;
                comboBoxHeaderField.Visible = _showHeadersList;
            }
        }

        public void SetPagingInfo(ApiPagingInfo pagingInfo)
        {
            // The field lists must be stored before the pattern is set. Selecting NextPageUrl raises
            // the pattern handler, which refills the field combo from these lists.
            _headerFields = pagingInfo.HeaderFields;
            _bodyFields = pagingInfo.BodyFields;

            enumComboBoxPagingPattern.CurrentEnumValue = pagingInfo.PagingPattern;

            if (pagingInfo.PagingPattern == RestPagingPattern.NextPageUrl && pagingInfo.PagingFieldInfo != null)
            {
                // The location is set before the name because the location handler clears the
                // combo text.
                enumComboBoxPageFieldLocation.CurrentEnumValue = pagingInfo.PagingFieldInfo.ParameterLocation;
                comboBoxHeaderField.Text = pagingInfo.PagingFieldInfo.Name;
            }

            if (pagingInfo.PagingPattern != RestPagingPattern.NoPaging)
            {
                // A NumericUpDown throws if Value is outside Minimum..Maximum. The constructor
                // raises Maximum to int.MaxValue, so a stored number of 250 fits.
                numericUpDownFirstPageOrItem.Value = pagingInfo.StartPageOrItemNumber;
                numericUpDownLastPageOrItem.Value = pagingInfo.EndPageOrItemNumber;
                // The path is written to both Value and Text. GetPagingInfo reads back only Text.
                comboBoxRepeatingNode.Value = comboBoxRepeatingNode.Text = pagingInfo.RepeatingNodePath;
            }
        }

        public ApiPagingInfo GetPagingInfo()
        {
            var pagingInfo = new ApiPagingInfo();
            pagingInfo.PagingPattern = (RestPagingPattern)enumComboBoxPagingPattern.CurrentEnumValue;
            // NextPageUrl saves only the link field. The page range and repeating item are saved for
            // every other pattern, NoPaging included.
            if (pagingInfo.PagingPattern == RestPagingPattern.NextPageUrl)
            {
                pagingInfo.PagingFieldInfo = new PagingParameter();
                pagingInfo.PagingFieldInfo.ParameterLocation = (RestParameterLocationType)enumComboBoxPageFieldLocation.CurrentEnumValue;
                // The name is trimmed, so "  next " is saved as "next". The text is used even when
                // it matches no item in the list.
                pagingInfo.PagingFieldInfo.Name = comboBoxHeaderField.Text.Trim();
            }
            else
            {
                // A last value of 0 is saved as is; the hint label describes zero as reading until
                // no data is returned.
                pagingInfo.StartPageOrItemNumber = (int) numericUpDownFirstPageOrItem.Value;
                pagingInfo.EndPageOrItemNumber = (int)numericUpDownLastPageOrItem.Value;
                pagingInfo.RepeatingNodePath = comboBoxRepeatingNode.Text;
            }

            return pagingInfo;
        }

        private void enumComboBoxPagingPattern_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both panels sit at the same location (0, 30), so each branch makes at most one of
            // them visible.
            switch ((RestPagingPattern)enumComboBoxPagingPattern.CurrentEnumValue)
            {
                case RestPagingPattern.NextPageUrl:
                    panelNumberPaging.Visible = false;
                    panelUrlPaging.Visible = true;
                    // Called directly with null arguments to refill the field list for the current
                    // location. The handler reads neither argument.
                    enumComboBoxPageFieldLocation_SelectedIndexChanged(null, null);
                    break;
                case RestPagingPattern.NoPaging:
                    panelNumberPaging.Visible = false;
                    panelUrlPaging.Visible = false;
                    break;
                // Any pattern other than the two named ones shows the number-range panel.
                default:
                    panelNumberPaging.Visible = true;
                    panelUrlPaging.Visible = false;
                    break;
            };
            // Runs after the refill, so the list items stay and only the selection and text are
            // cleared.
            comboBoxHeaderField.SelectedValue = string.Empty;
            comboBoxHeaderField.Text = string.Empty;
        }

        private void InitializeComponent()
        {
            panelMain = new Panel();
            panelUrlPaging = new Panel();
            enumComboBoxPageFieldLocation = new EnumComboBox();
            label3 = new Label();
            label1 = new Label();
            labelHeaderField = new Label();
            comboBoxHeaderField = new ComboBox();
            panelNumberPaging = new Panel();
            label13 = new Label();
            label10 = new Label();
            comboBoxRepeatingNode = new RuleTreeCombo();
            numericUpDownFirstPageOrItem = new NumericUpDown();
            label2 = new Label();
            label11 = new Label();
            label12 = new Label();
            numericUpDownLastPageOrItem = new NumericUpDown();
            label9 = new Label();
            enumComboBoxPagingPattern = new EnumComboBox();
            panelMain.SuspendLayout();
            panelUrlPaging.SuspendLayout();
            panelNumberPaging.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDownFirstPageOrItem).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownLastPageOrItem).BeginInit();
            SuspendLayout();
            // 
            // panelMain
            // 
            panelMain.BackColor = SystemColors.Window;
            panelMain.Controls.Add(panelUrlPaging);
            panelMain.Controls.Add(panelNumberPaging);
            panelMain.Controls.Add(label9);
            panelMain.Controls.Add(enumComboBoxPagingPattern);
            panelMain.Dock = DockStyle.Fill;
            panelMain.Location = new System.Drawing.Point(0, 0);
            panelMain.Name = "panelMain";
            panelMain.Size = new System.Drawing.Size(676, 245);
            panelMain.TabIndex = 0;
            // 
            // panelUrlPaging
            // 
            panelUrlPaging.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            panelUrlPaging.Controls.Add(enumComboBoxPageFieldLocation);
            panelUrlPaging.Controls.Add(label3);
            panelUrlPaging.Controls.Add(label1);
            panelUrlPaging.Controls.Add(labelHeaderField);
            panelUrlPaging.Controls.Add(comboBoxHeaderField);
            panelUrlPaging.Location = new System.Drawing.Point(0, 30);
            panelUrlPaging.Name = "panelUrlPaging";
            panelUrlPaging.Size = new System.Drawing.Size(672, 120);
            panelUrlPaging.TabIndex = 46;
            // 
            // enumComboBoxPageFieldLocation
            // 
            enumComboBoxPageFieldLocation.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            enumComboBoxPageFieldLocation.AutoCompleteSource = AutoCompleteSource.ListItems;
            enumComboBoxPageFieldLocation.DropDownStyle = ComboBoxStyle.DropDownList;
            enumComboBoxPageFieldLocation.FormattingEnabled = true;
            enumComboBoxPageFieldLocation.Location = new System.Drawing.Point(149, 33);
            enumComboBoxPageFieldLocation.Name = "enumComboBoxPageFieldLocation";
            enumComboBoxPageFieldLocation.Size = new System.Drawing.Size(237, 21);
            enumComboBoxPageFieldLocation.TabIndex = 0;
            // 
            // label3
            // 
            label3.AutoEllipsis = true;
            label3.BackColor = SystemColors.Window;
            label3.Location = new System.Drawing.Point(8, 33);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(135, 21);
            label3.TabIndex = 40;
            label3.Text = "Pagination Field Location:";
            // 
            // label1
            // 
            label1.AutoEllipsis = true;
            label1.BackColor = SystemColors.Window;
            label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label1.ForeColor = SystemColors.GrayText;
            label1.Location = new System.Drawing.Point(8, 9);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(322, 19);
            label1.TabIndex = 39;
            label1.Text = "(Select or enter a response field that will contain next page Url)";
            // 
            // labelHeaderField
            // 
            labelHeaderField.AutoEllipsis = true;
            labelHeaderField.BackColor = SystemColors.Window;
            labelHeaderField.Location = new System.Drawing.Point(8, 69);
            labelHeaderField.Name = "labelHeaderField";
            labelHeaderField.Size = new System.Drawing.Size(124, 21);
            labelHeaderField.TabIndex = 36;
            labelHeaderField.Text = "Pagination Field Name:";
            // 
            // comboBoxHeaderField
            // 
            comboBoxHeaderField.FormattingEnabled = true;
            comboBoxHeaderField.Location = new System.Drawing.Point(149, 69);
            comboBoxHeaderField.Name = "comboBoxHeaderField";
            comboBoxHeaderField.Size = new System.Drawing.Size(237, 21);
            comboBoxHeaderField.TabIndex = 1;
            // 
            // panelNumberPaging
            // 
            panelNumberPaging.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            panelNumberPaging.Controls.Add(label13);
            panelNumberPaging.Controls.Add(label10);
            panelNumberPaging.Controls.Add(comboBoxRepeatingNode);
            panelNumberPaging.Controls.Add(numericUpDownFirstPageOrItem);
            panelNumberPaging.Controls.Add(label2);
            panelNumberPaging.Controls.Add(label11);
            panelNumberPaging.Controls.Add(label12);
            panelNumberPaging.Controls.Add(numericUpDownLastPageOrItem);
            panelNumberPaging.Location = new System.Drawing.Point(0, 30);
            panelNumberPaging.Name = "panelNumberPaging";
            panelNumberPaging.Size = new System.Drawing.Size(666, 123);
            panelNumberPaging.TabIndex = 45;
            // 
            // label13
            // 
            label13.AutoEllipsis = true;
            label13.BackColor = SystemColors.Window;
            label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label13.ForeColor = SystemColors.GrayText;
            label13.Location = new System.Drawing.Point(6, 10);
            label13.Name = "label13";
            label13.Size = new System.Drawing.Size(401, 19);
            label13.TabIndex = 38;
            label13.Text = "(Use paging macros in resource text to enable page number substitution at runtime)";
            // 
            // label10
            // 
            label10.AutoEllipsis = true;
            label10.BackColor = SystemColors.Window;
            label10.Location = new System.Drawing.Point(6, 34);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(124, 17);
            label10.TabIndex = 39;
            label10.Text = "First:";
            // 
            // comboBoxRepeatingNode
            // 
            comboBoxRepeatingNode.BackColor = SystemColors.Window;
            comboBoxRepeatingNode.Location = new System.Drawing.Point(136, 90);
            comboBoxRepeatingNode.Name = "comboBoxRepeatingNode";
            comboBoxRepeatingNode.Size = new System.Drawing.Size(338, 21);
            comboBoxRepeatingNode.TabIndex = 4;
            comboBoxRepeatingNode.TreeImageList = null;
            // 
            // numericUpDownFirstPageOrItem
            // 
            numericUpDownFirstPageOrItem.BackColor = SystemColors.Window;
            numericUpDownFirstPageOrItem.Location = new System.Drawing.Point(136, 31);
            numericUpDownFirstPageOrItem.Name = "numericUpDownFirstPageOrItem";
            numericUpDownFirstPageOrItem.Size = new System.Drawing.Size(122, 20);
            numericUpDownFirstPageOrItem.TabIndex = 2;
            // 
            // label2
            // 
            label2.AutoEllipsis = true;
            label2.BackColor = SystemColors.Window;
            label2.Location = new System.Drawing.Point(7, 90);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(123, 21);
            label2.TabIndex = 44;
            label2.Text = "Repeating Item:";
            // 
            // label11
            // 
            label11.AutoEllipsis = true;
            label11.BackColor = SystemColors.Window;
            label11.Location = new System.Drawing.Point(7, 63);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(125, 17);
            label11.TabIndex = 41;
            label11.Text = "Last:";
            // 
            // label12
            // 
            label12.AutoEllipsis = true;
            label12.BackColor = SystemColors.Window;
            label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label12.ForeColor = SystemColors.GrayText;
            label12.Location = new System.Drawing.Point(270, 60);
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size(372, 20);
            label12.TabIndex = 43;
            label12.Text = "(Zero indicates read pages or items till no data is returned)";
            // 
            // numericUpDownLastPageOrItem
            // 
            numericUpDownLastPageOrItem.BackColor = SystemColors.Window;
            numericUpDownLastPageOrItem.Location = new System.Drawing.Point(136, 60);
            numericUpDownLastPageOrItem.Name = "numericUpDownLastPageOrItem";
            numericUpDownLastPageOrItem.Size = new System.Drawing.Size(120, 20);
            numericUpDownLastPageOrItem.TabIndex = 3;
            // 
            // label9
            // 
            label9.AutoEllipsis = true;
            label9.BackColor = SystemColors.Window;
            label9.Location = new System.Drawing.Point(8, 7);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(124, 17);
            label9.TabIndex = 34;
            label9.Text = "Pagination Pattern:";
            // 
            // enumComboBoxPagingPattern
            // 
            enumComboBoxPagingPattern.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            enumComboBoxPagingPattern.AutoCompleteSource = AutoCompleteSource.ListItems;
            enumComboBoxPagingPattern.BackColor = SystemColors.Window;
            enumComboBoxPagingPattern.DropDownStyle = ComboBoxStyle.DropDownList;
            enumComboBoxPagingPattern.FormattingEnabled = true;
            enumComboBoxPagingPattern.Location = new System.Drawing.Point(149, 5);
            enumComboBoxPagingPattern.Name = "enumComboBoxPagingPattern";
            enumComboBoxPagingPattern.Size = new System.Drawing.Size(121, 21);
            enumComboBoxPagingPattern.TabIndex = 0;
            // 
            // ApiPagingControl
            // 
            Controls.Add(panelMain);
            Name = "ApiPagingControl";
            Size = new System.Drawing.Size(676, 245);
            panelMain.ResumeLayout(false);
            panelUrlPaging.ResumeLayout(false);
            panelNumberPaging.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)numericUpDownFirstPageOrItem).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownLastPageOrItem).EndInit();
            ResumeLayout(false);

        }

        protected override void LocalizeStrings()
        {
            // Only these six labels are given localized text here; the other labels keep the text
            // set in InitializeComponent.
            label12.Text = Localizable.Controls.RestSourceEditor_label12_Text;
            label11.Text = Localizable.Controls.RestSourceEditor_label11_Text;
            label10.Text = Localizable.Controls.RestSourceEditor_label10_Text;
            label9.Text = Localizable.Controls.RestSourceEditor_label9_Text;
            label2.Text = Localizable.Controls.RestSourceEditor_label2_Text;
            labelHeaderField.Text = Localizable.Controls.OpenApiClientEditor_labelHeaderField_Text;
        }

        private void enumComboBoxPageFieldLocation_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both the items and the typed text are cleared, so a name entered for the previous
            // location is lost when the location changes.
            comboBoxHeaderField.Items.Clear();
            comboBoxHeaderField.Text = string.Empty;

            List<string> fields;
            // Any location other than ResponseHeaders reads the body field list.
            if ((RestParameterLocationType)enumComboBoxPageFieldLocation.CurrentEnumValue == RestParameterLocationType.ResponseHeaders)
            {
                fields = _headerFields;
            }
            else
            {
                fields = _bodyFields;
            }

            if (fields != null)
            {
                // Items are added in list order, and duplicate names are added as they are.
                foreach (var header in fields)
                {
                    comboBoxHeaderField.Items.Add(header);
                }
            }
        }
    }
}
