/*
 * Provides a user control for editing a VcGetOptions object: a combo selects how the version is
 * specified, and two check boxes set the overwrite flags. Assigning CurrentInstance copies the
 * options into the controls while _Refreshing is set, so change handlers raised by that copy
 * return without writing back. SetGetTypeControls swaps in one text box for the date, label or
 * changeset value, depending on the type, and that box writes parsed input straight into
 * CurrentInstance. The constructor fills the combo before attaching handlers and then assigns a
 * new VcGetOptions.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.Versioning;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    ///<summary>
    /// UserControl that is used on the Get tab that has get options.
    ///</summary>
    public class GetControl : BaseUserControl
    {
        /// <summary>
        /// The handlers change this object's properties directly, so the caller's assigned instance
        /// holds the edits.
        /// </summary>
        private VcGetOptions _CurrentInstance;
        /// <summary>
        /// True while RefreshView copies the options into the controls; the combo and check box
        /// handlers ignore changes while it is set.
        /// </summary>
        private bool _Refreshing;

        #region Properties

        #region CurrentInstance
        ///<summary>
        /// Gets and sets the current instance of the control.
        ///</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public VcGetOptions CurrentInstance
        {
            set
            {
                // A null value fails in RefreshView, which reads GetVersionType immediately.
                _CurrentInstance = value;
                RefreshView();
            }
            get
            {
                return _CurrentInstance;
            }
        }
        #endregion

        #endregion //Properties

        #region Methods

        #region Constructors

        ///<summary>
        /// Create the control.
        ///</summary>
        public GetControl()
        {
            InitializeComponent();
            // The combo is filled before its handler is attached, while CurrentInstance is still
            // null, so populating the combo cannot write into options that do not exist yet.
            FillCombo();
            this.comboBox1.SelectedIndexChanged += new EventHandler(comboBox1_SelectedIndexChanged);
            this.checkBoxOverwriteAllFiles.CheckedChanged += new EventHandler(checkBoxOverwriteAllFiles_CheckedChanged);
            this.checkBoxOverwriteWritableNotCheckedOut.CheckedChanged +=
                new EventHandler(checkBoxOverwriteWritableNotCheckedOut_CheckedChanged);

            this.CurrentInstance = new VcGetOptions();
        }
        #endregion

        private void checkBoxOverwriteWritableNotCheckedOut_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }
            // This check box sets OverwriteAll, while the other check box sets
            // GetAllEvenIfSameVersion.
            this.CurrentInstance.OverwriteAll = checkBoxOverwriteWritableNotCheckedOut.Checked;
        }

        private void checkBoxOverwriteAllFiles_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }
            this.CurrentInstance.GetAllEvenIfSameVersion = checkBoxOverwriteAllFiles.Checked;
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }
            this.CurrentInstance.GetVersionType = (VcGetType)comboBox1.CurrentEnumValue;
            // Rebuilds the value editor so it matches the newly chosen type.
            SetGetTypeControls();
        }

        private void RefreshView()
        {
            try
            {
                // The finally block clears the flag even if a control throws, so user edits are
                // not ignored afterwards.
                _Refreshing = true;
                this.comboBox1.CurrentEnumValue = CurrentInstance.GetVersionType;
                this.checkBoxOverwriteAllFiles.Checked = CurrentInstance.GetAllEvenIfSameVersion;
                this.checkBoxOverwriteWritableNotCheckedOut.Checked = CurrentInstance.OverwriteAll;
                SetGetTypeControls();
            }
            finally
            {
                _Refreshing = false;
            }
        }

        private void SetGetTypeControls()
        {
            // Removes the previous value box, so only one editor for the current type is ever
            // shown.
            this.panelVerstionTypeControlPlaceholder.Controls.Clear();
            switch (CurrentInstance.GetVersionType)
            {
                case VcGetType.Latest:
                    // A latest get needs no value, so the label and editor panel are hidden.
                    this.flowLayoutPanel1.Visible = false;
                    this.labelVersionType.Text = string.Empty;
                    break;
                case VcGetType.Date:
                    this.flowLayoutPanel1.Visible = true;
                    this.labelVersionType.Text = Localizable.Strings.Date;
                    var tb = new TextBox();
                    // DateTime.MinValue means no date yet and is shown as an empty box instead of
                    // 01/01/0001.
                    tb.Text = CurrentInstance.Date == DateTime.MinValue ? string.Empty : CurrentInstance.Date.ToShortDateString();
                    tb.Dock = DockStyle.Fill;
                    this.panelVerstionTypeControlPlaceholder.Controls.Add(tb);
                    // The handler is attached after the initial text is set, so showing the stored
                    // value does not write it back.
                    tb.TextChanged += new EventHandler(tb_TextChanged);
                    break;
                case VcGetType.Label:
                    this.flowLayoutPanel1.Visible = true;
                    this.labelVersionType.Text = Localizable.Strings.Label;
                    var tblabel = new TextBox();
                    tblabel.Text = CurrentInstance.Label;
                    tblabel.Dock = DockStyle.Fill;
                    this.panelVerstionTypeControlPlaceholder.Controls.Add(tblabel);
                    tblabel.TextChanged += new EventHandler(tblabel_TextChanged);
                    break;
                case VcGetType.ChangeSet:
                    this.flowLayoutPanel1.Visible = true;
                    this.labelVersionType.Text = Localizable.Strings.Changeset;
                    var tbChangeset = new TextBox();
                    // A changeset of 0 means none yet and is shown as an empty box.
                    tbChangeset.Text = (CurrentInstance.ChangeSet ==0) ? string.Empty : CurrentInstance.ChangeSet.ToString();
                    tbChangeset.Dock = DockStyle.Fill;
                    this.panelVerstionTypeControlPlaceholder.Controls.Add(tbChangeset);
                    tbChangeset.TextChanged += new EventHandler(tbchangeset_TextChanged);
                    break;
            }
        }

        private void tbchangeset_TextChanged(object sender, EventArgs e)
        {
            int value = 0;
            // Text that is not a valid int is ignored: typing "12a" or clearing the box leaves the
            // last parsed number, for example 12, in ChangeSet.
            if (int.TryParse(((TextBox)sender).Text, out value))
            {
                CurrentInstance.ChangeSet = value;
            }
        }

        private void tblabel_TextChanged(object sender, EventArgs e)
        {
            // Every edit is copied unchanged, so clearing the box sets Label to an empty string.
            CurrentInstance.Label = ((TextBox)sender).Text;
        }

        private void tb_TextChanged(object sender, EventArgs e)
        {
            DateTime value;
            // Parsing uses the current culture; partial or invalid input keeps the last date that
            // parsed successfully.
            if (DateTime.TryParse(((TextBox)sender).Text, out value))
            {
                CurrentInstance.Date = value;
            }
        }

        ///<summary>
        /// Fill the comboBox1 with VcGetType.
        ///</summary>
        private void FillCombo()
        {
            // The combo gets its entries from the enum type, and CurrentEnumValue maps the
            // selection back to a VcGetType.
            this.comboBox1.EnumType = typeof(VcGetType);
        }

        #region Localization
        ///<summary>
        /// Localize all strings in this form.
        ///</summary>
        protected override void LocalizeStrings()
        {
            // Replaces the designer texts with localized ones; SetGetTypeControls later sets the
            // version label again to match the current type.
            base.LocalizeStrings();

            this.groupBox1.Text = Localizable.Controls.GetControl_groupBox1_Text;
            this.labelVersionType.Text = Localizable.Controls.GetControl_labelVersionType_Text;
            this.label1.Text = Localizable.Controls.GetControl_label1_Text;
            this.checkBoxOverwriteWritableNotCheckedOut.Text = Localizable.Controls.GetControl_checkBoxOverwriteWritableNotCheckedOut_Text;
            this.checkBoxOverwriteAllFiles.Text = Localizable.Controls.GetControl_checkBoxOverwriteAllFiles_Text;

        }
        #endregion

        #region Dispose

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        private System.ComponentModel.IContainer components;

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.Panel();
            this.panelVerstionTypeControlPlaceholder = new System.Windows.Forms.Panel();
            this.labelVersionType = new System.Windows.Forms.Label();
            this.comboBox1 = new Selmerel.WindowsControls.EnumComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.checkBoxOverwriteWritableNotCheckedOut = new System.Windows.Forms.CheckBox();
            this.checkBoxOverwriteAllFiles = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.SystemColors.Window;
            this.groupBox1.Controls.Add(this.flowLayoutPanel1);
            this.groupBox1.Controls.Add(this.comboBox1);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(4, 4);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox1.Size = new System.Drawing.Size(628, 70);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Version";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.BackColor = System.Drawing.SystemColors.Window;
            this.flowLayoutPanel1.Controls.Add(this.panelVerstionTypeControlPlaceholder);
            this.flowLayoutPanel1.Controls.Add(this.labelVersionType);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(272, 16);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(4);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(348, 37);
            this.flowLayoutPanel1.TabIndex = 2;
            // 
            // panelVerstionTypeControlPlaceholder
            // 
            this.panelVerstionTypeControlPlaceholder.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelVerstionTypeControlPlaceholder.BackColor = System.Drawing.SystemColors.Window;
            this.panelVerstionTypeControlPlaceholder.Location = new System.Drawing.Point(116, 4);
            this.panelVerstionTypeControlPlaceholder.Margin = new System.Windows.Forms.Padding(4);
            this.panelVerstionTypeControlPlaceholder.Name = "panelVerstionTypeControlPlaceholder";
            this.panelVerstionTypeControlPlaceholder.Size = new System.Drawing.Size(228, 28);
            this.panelVerstionTypeControlPlaceholder.TabIndex = 1;
            // 
            // labelVersionType
            // 
            this.labelVersionType.BackColor = System.Drawing.SystemColors.Window;
            this.labelVersionType.Location = new System.Drawing.Point(5, 8);
            this.labelVersionType.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelVersionType.Name = "labelVersionType";
            this.labelVersionType.Size = new System.Drawing.Size(103, 20);
            this.labelVersionType.TabIndex = 0;
            this.labelVersionType.Text = "Changeset:";
            // 
            // comboBox1
            // 
            this.comboBox1.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBox1.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBox1.BackColor = System.Drawing.SystemColors.Window;
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(88, 21);
            this.comboBox1.Margin = new System.Windows.Forms.Padding(4);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(176, 24);
            this.comboBox1.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.SystemColors.Window;
            this.label1.Location = new System.Drawing.Point(8, 24);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 21);
            this.label1.TabIndex = 0;
            this.label1.Text = "Type:";
            // 
            // checkBoxOverwriteWritableNotCheckedOut
            // 
            this.checkBoxOverwriteWritableNotCheckedOut.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxOverwriteWritableNotCheckedOut.Location = new System.Drawing.Point(5, 82);
            this.checkBoxOverwriteWritableNotCheckedOut.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxOverwriteWritableNotCheckedOut.Name = "checkBoxOverwriteWritableNotCheckedOut";
            this.checkBoxOverwriteWritableNotCheckedOut.Size = new System.Drawing.Size(627, 21);
            this.checkBoxOverwriteWritableNotCheckedOut.TabIndex = 1;
            this.checkBoxOverwriteWritableNotCheckedOut.Text = "Overwrite writable files that are not checked out";
            this.checkBoxOverwriteWritableNotCheckedOut.UseVisualStyleBackColor = false;
            // 
            // checkBoxOverwriteAllFiles
            // 
            this.checkBoxOverwriteAllFiles.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxOverwriteAllFiles.Location = new System.Drawing.Point(5, 111);
            this.checkBoxOverwriteAllFiles.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxOverwriteAllFiles.Name = "checkBoxOverwriteAllFiles";
            this.checkBoxOverwriteAllFiles.Size = new System.Drawing.Size(627, 21);
            this.checkBoxOverwriteAllFiles.TabIndex = 2;
            this.checkBoxOverwriteAllFiles.Text = "Overwrite all files even if the local version matches the specified version";
            this.checkBoxOverwriteAllFiles.UseVisualStyleBackColor = false;
            // 
            // GetControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxOverwriteAllFiles);
            this.Controls.Add(this.checkBoxOverwriteWritableNotCheckedOut);
            this.Controls.Add(this.groupBox1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "GetControl";
            this.Size = new System.Drawing.Size(636, 144);
            this.groupBox1.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion Windows Form Designer generated code
        #endregion //Methods

        private System.Windows.Forms.GroupBox groupBox1;
        private Selmerel.WindowsControls.EnumComboBox comboBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox checkBoxOverwriteWritableNotCheckedOut;
        private System.Windows.Forms.CheckBox checkBoxOverwriteAllFiles;
        private System.Windows.Forms.Label labelVersionType;
        /// <summary>
        /// A plain Panel holding the version label and the editor placeholder; it is hidden for a
        /// latest get.
        /// </summary>
        private System.Windows.Forms.Panel flowLayoutPanel1;
        private System.Windows.Forms.Panel panelVerstionTypeControlPlaceholder;

    }
}
