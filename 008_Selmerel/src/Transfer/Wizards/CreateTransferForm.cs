/*
 * A dialog for choosing the source and destination record types and data provider types of a new
 * transfer, all held by one layout picker control that the four public properties read and write
 * directly. When the form loads outside the designer, it restores the last-used choices from
 * DefaultManager. Pressing OK refuses to close while either record type is Unknown; otherwise it
 * stores the current choices as the new defaults and then runs the base OK handling. The choices
 * are stored as enum names under the four tag constants.
 */
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using System;
using System.Windows.Forms;
using Selmerel.WindowsControls;
using System.ComponentModel;
using System.Drawing;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// Encapuslates the create transfer form
    /// </summary>
    public class CreateTransferForm : OKCancelDialogForm
    {
        /// <summary>
        /// Keys for the stored choices; SaveDefaults writes and AssignDefaults reads the same four
        /// tags, so renaming one makes its saved value unreachable.
        /// </summary>
        private const string _SourceRecordTypeTag = "SourceRecordTypeTag";
        private const string _DestinationRecordTypeTag = "DestinationRecordTypeTag";
        private const string _SourceDatabaseProviderTypeTag = "SourceDatabaseProviderTypeTag";
        private const string _DestinationDatabaseProviderTypeTag = "DestinationDatabaseProviderTypeTag";

        private System.ComponentModel.IContainer components = null;
        private LayoutTypesPickerControl _LayoutPicker;

        public CreateTransferForm()
        {
            InitializeComponent();
            Load += CreateTransferForm_Load;

            // The icon lookup is skipped whenever DesignMode reports true.
            if (!DesignMode)
            {
                Icon = WinFormsIconManager.GetIcon(Images.TransferNew16);
            }
        }

        private void CreateTransferForm_Load(object sender, EventArgs e)
        {
            if (DesignMode)
            {
                return;
            }

            // Because this runs on Load, it overwrites values a caller set through the properties
            // before showing the form. Record types are replaced only when a valid stored name
            // exists, but both provider types are always replaced, either by the stored value or
            // by SqlServer.
            AssignDefaults();
        }

        #region Public Properties

        public RecordType SourceRecordType
        {
            get { return _LayoutPicker.SourceType; }
            set { _LayoutPicker.SourceType = value; }
        }

        public RecordType DestinationRecordType
        {
            get { return _LayoutPicker.DestinationType; }
            set { _LayoutPicker.DestinationType = value; }
        }

        public DataProviderType SourceProviderType
        {
            get { return _LayoutPicker.SourceProviderType; }
            set { _LayoutPicker.SourceProviderType = value; }
        }

        public DataProviderType DestinationProviderType
        {
            get { return _LayoutPicker.DestinationProviderType; }
            set { _LayoutPicker.DestinationProviderType = value; }
        }

        #endregion Public Properties

        #region Private

        private void SaveDefaults()
        {
            // ToString stores the enum name, which is the form that Enum.IsDefined and Enum.Parse
            // accept in AssignDefaults.
            DefaultManager.SetDefault(_SourceRecordTypeTag, SourceRecordType.ToString());
            DefaultManager.SetDefault(_DestinationRecordTypeTag, DestinationRecordType.ToString());
            DefaultManager.SetDefault(_SourceDatabaseProviderTypeTag, SourceProviderType.ToString());
            DefaultManager.SetDefault(_DestinationDatabaseProviderTypeTag, DestinationProviderType.ToString());
        }

        private void AssignDefaults()
        {
            // Any exception from DefaultManager or a picker setter is swallowed, and the
            // assignments after the failing one are skipped, so those picker values stay as they
            // were.
            try
            {
                var sourceType = DefaultManager.GetDefault(_SourceRecordTypeTag);
                // Enum.IsDefined with a string matches declared names only, so a stored value that
                // is not a RecordType name leaves the picker's current source type unchanged.
                if (!string.IsNullOrEmpty(sourceType) && Enum.IsDefined(typeof(RecordType), sourceType))
                {
                    SourceRecordType = (RecordType)Enum.Parse(typeof(RecordType), sourceType);
                }

                var destType = DefaultManager.GetDefault(_DestinationRecordTypeTag);
                if (!string.IsNullOrEmpty(destType) && Enum.IsDefined(typeof(RecordType), destType))
                {
                    DestinationRecordType = (RecordType)Enum.Parse(typeof(RecordType), destType);
                }

                //We should always have a default database provider type to maintain state in the case of edit
                var sourceDbType = DefaultManager.GetDefault(_SourceDatabaseProviderTypeTag);
                if (!string.IsNullOrEmpty(sourceDbType) && Enum.IsDefined(typeof(DataProviderType), sourceDbType))
                {
                    SourceProviderType = (DataProviderType)Enum.Parse(typeof(DataProviderType), sourceDbType);
                }
                else
                {
                    // With no usable stored value, the provider is forced to SqlServer rather than
                    // left as it was.
                    SourceProviderType = DataProviderType.SqlServer;
                }
                var destDbType = DefaultManager.GetDefault(_DestinationDatabaseProviderTypeTag);
                if (!string.IsNullOrEmpty(destDbType) && Enum.IsDefined(typeof(DataProviderType), destDbType))
                {
                    DestinationProviderType = (DataProviderType)Enum.Parse(typeof(DataProviderType), destDbType);
                }
                else
                {
                    DestinationProviderType = DataProviderType.SqlServer;
                }
            }
            catch (Exception)
            {
                //We don't care
            }
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // Both record types must be set; provider types are not checked.
            if (SourceRecordType != RecordType.Unknown && DestinationRecordType != RecordType.Unknown)
            {
                // Defaults are saved only on a valid OK, and before the base handler runs.
                SaveDefaults();
                base.bitmapButtonOK_Click(sender, e);
                return;
            }

            // When both types are Unknown, only the source message is shown.
            if (SourceRecordType == RecordType.Unknown)
            {
                MessageBox.Show(Messages.PleasePickAValidSourceType.Text,
                                Messages.SourceTypeError.Text,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
            else if (DestinationRecordType == RecordType.Unknown)
            {
                MessageBox.Show(Messages.PleasePickAValidDestinationType.Text,
                                Messages.DestinationTypeError.Text,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }

            // Resetting DialogResult to None cancels the close the OK button would otherwise
            // cause, so the modal dialog stays open for correction.
            DialogResult = DialogResult.None;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            // Replaces the literal title assigned in InitializeComponent with the localized text.
            Text = Selmerel.Localization.Localizable.Controls.CreateTransferForm_Text;
        }

        #endregion Private

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The null check guards Dispose when no component container was created.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Dispose

        /// <summary>
        /// Layout setup: the picker fills the body panel and starts with Unknown record types and
        /// SqlServer providers, which AssignDefaults may replace on Load.
        /// </summary>
        private void InitializeComponent()
        {
            _LayoutPicker = new LayoutTypesPickerControl();
            panelBotom.SuspendLayout();
            panelBody.SuspendLayout();
            SuspendLayout();
            // 
            // bitmapButtonOK
            // 
            bitmapButtonOK.Location = new Point(502, 0);
            // 
            // bitmapButtonCancel
            // 
            bitmapButtonCancel.Location = new Point(572, 0);
            // 
            // panelBotom
            // 
            panelBotom.Location = new Point(0, 285);
            panelBotom.Size = new Size(642, 23);
            // 
            // panelBody
            // 
            panelBody.Controls.Add(_LayoutPicker);
            panelBody.Size = new Size(642, 285);
            // 
            // _LayoutPicker
            // 
            _LayoutPicker.AllowSkinning = true;
            _LayoutPicker.BackColor = SystemColors.Window;
            _LayoutPicker.DestinationProviderType = DataProviderType.SqlServer;
            _LayoutPicker.DestinationType = RecordType.Unknown;
            _LayoutPicker.Dock = DockStyle.Fill;
            _LayoutPicker.Location = new Point(0, 0);
            _LayoutPicker.Name = "_LayoutPicker";
            _LayoutPicker.Size = new Size(642, 285);
            _LayoutPicker.SourceProviderType = DataProviderType.SqlServer;
            _LayoutPicker.SourceType = RecordType.Unknown;
            _LayoutPicker.TabIndex = 0;
            // 
            // CreateTransferForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new Size(682, 328);
            FormBorderStyle = FormBorderStyle.None;
            helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
            Name = "CreateTransferForm";
            helpProvider.SetShowHelp(this, true);
            StartPosition = FormStartPosition.CenterParent;
            Text = "Create New Transfer";
            panelBotom.ResumeLayout(false);
            panelBody.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
